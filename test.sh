#!/bin/bash
# Builds every project of the solution, then runs the tests under Mono with the xunit console runner
# (under Xvfb where it is installed, for the Windows Forms controls).
set -o pipefail
cd "$(dirname "$0")"
dotnet build PelsaTor.sln -nologo -v q || exit 1
export MONO_IOMAP=all LD_LIBRARY_PATH="$PWD/bin/PelsaTor.Tests/runtimes/linux-$( [ "$(uname -m)" = aarch64 ] && echo arm64 || echo x64 )/native:$LD_LIBRARY_PATH"
$(command -v xvfb-run >/dev/null && echo "xvfb-run -a") mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" bin/PelsaTor.Tests/PelsaTor.Tests.dll -parallel none -noshadow 2>&1 | tee bin/test-output.txt
