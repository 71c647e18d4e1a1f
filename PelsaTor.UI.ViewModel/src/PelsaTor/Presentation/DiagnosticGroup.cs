using System.Collections.Generic;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// One group of the diagnostics file: the tests of one area (DiagnosticsType).
    /// </summary>
    public class DiagnosticGroup
    {
        public string Name;
        public string Description;
        public DiagnosticsType Type;
        public List<DiagnosticTest> Tests = new List<DiagnosticTest>();
    }
}
