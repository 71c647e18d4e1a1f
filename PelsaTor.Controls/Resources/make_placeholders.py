#!/usr/bin/env python3
"""Writes blank placeholder images (1x1 transparent PNG) as a .resources file, one Bitmap per name.
The original images are not in the tree. Needs Mono's resgen. Use:
  python3 make_placeholders.py OUT.resources NAME...
Made with it (run from /work/main):
  PelsaTor.Controls/Resources/PelsaTor.Presentation.Properties.Resources.resources: the getters of src/Properties/Resources.cs
  IXVEVO.Controls/Resources/IXVEVO.Controls.Resources.Resources.resources: the getters of IXVEVO.Controls/src/Properties/Resources.cs
    that the controls use: brushed_metal_bkg iconapp_control_point leftnav1_active leftnav1_active_ar leftnav1_static
    leftnav1_static_ar leftnav_child_active leftnav_child_static
  IXVEVO.Controls/Resources/IXVEVO.Controls.UCM_NetworkStatus_Template.resources: connectionButton.BackgroundImage radioButton.BackgroundImage
  PelsaTor.Controls/Resources/Empty.resources (copied to IXVEVO.Controls/Resources/): no names
"""
import os, struct, subprocess, sys, tempfile, zlib

def chunk(kind, data):
    return struct.pack('>I', len(data)) + kind + data + struct.pack('>I', zlib.crc32(kind + data) & 0xffffffff)

def main(out, names):
    png = b'\x89PNG\r\n\x1a\n' + chunk(b'IHDR', struct.pack('>IIBBBBB', 1, 1, 8, 6, 0, 0, 0)) \
        + chunk(b'IDAT', zlib.compress(b'\x00\x00\x00\x00\x00')) + chunk(b'IEND', b'')
    with tempfile.TemporaryDirectory() as tmp:
        with open(os.path.join(tmp, 'blank.png'), 'wb') as f:
            f.write(png)
        entries = ''.join('  <data name="%s" type="System.Resources.ResXFileRef, System.Windows.Forms"><value>blank.png;'
                          'System.Drawing.Bitmap, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a'
                          '</value></data>\n' % n for n in names)
        with open(os.path.join(tmp, 'r.resx'), 'w') as f:
            f.write('<?xml version="1.0" encoding="utf-8"?>\n<root>\n'
                    '  <resheader name="resmimetype"><value>text/microsoft-resx</value></resheader>\n'
                    '  <resheader name="version"><value>2.0</value></resheader>\n'
                    '  <resheader name="reader"><value>System.Resources.ResXResourceReader, System.Windows.Forms</value></resheader>\n'
                    '  <resheader name="writer"><value>System.Resources.ResXResourceWriter, System.Windows.Forms</value></resheader>\n' + entries + '</root>\n')
        subprocess.check_call(['resgen', os.path.join(tmp, 'r.resx'), os.path.abspath(out)], cwd=tmp)

if __name__ == '__main__':
    main(sys.argv[1], sys.argv[2:])
