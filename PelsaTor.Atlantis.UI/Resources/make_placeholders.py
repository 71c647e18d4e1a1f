#!/usr/bin/env python3
"""Writes the blank placeholders of the main program (the original images are not in the tree):
blank.ico (16x16, fully transparent; every tray icon of src/Properties/Resources.resx points at it)
and splash.png and blank.png (1x1, transparent: the SplashScreen image, the main window's About, Help
and Diagnostics images, and the notification icons of App.xaml). Run from this folder: python3 make_placeholders.py"""
import struct, zlib

def chunk(kind, data):
    return struct.pack('>I', len(data)) + kind + data + struct.pack('>I', zlib.crc32(kind + data) & 0xffffffff)

for name in ('splash.png', 'blank.png'):
  with open(name, 'wb') as f:
    f.write(b'\x89PNG\r\n\x1a\n' + chunk(b'IHDR', struct.pack('>IIBBBBB', 1, 1, 8, 6, 0, 0, 0))
              + chunk(b'IDAT', zlib.compress(b'\x00\x00\x00\x00\x00')) + chunk(b'IEND', b''))

# ICO: header, one directory entry, then a 32-bit DIB (height doubled for the AND mask) with
# transparent pixels and an all-set AND mask.
pixels, mask = bytes(16 * 16 * 4), b'\xff\xff\x00\x00' * 16
dib = struct.pack('<IiiHHIIiiII', 40, 16, 32, 1, 32, 0, len(pixels) + len(mask), 0, 0, 0, 0) + pixels + mask
with open('blank.ico', 'wb') as f:
    f.write(struct.pack('<HHH', 0, 1, 1) + struct.pack('<BBBBHHII', 16, 16, 0, 0, 1, 32, len(dib), 22) + dib)
