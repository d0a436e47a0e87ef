#!/usr/bin/env python3
"""Writes rkey.dat and resource.dat, the blank placeholder resources, in the form that
MainForm.InitializeResource reads: rkey.dat is the Shift_JIS list of "name:size" lines, byte order
reversed and each byte lowered by one; resource.dat holds the entries in the same order.
Every texture is a PNG of one flat colour (never the colour key magenta), every sound a short
silent PCM WAV. Lookups take the first entry whose name contains the name asked for, so a name
that is part of another (eirin/meirin, yuka/yukari, ran/random, bomb/sanaebomb, ...) comes first."""
import os, struct, zlib

W = (255, 255, 255)
COLOURS = {'chara': W, 'icon': (200, 200, 255), 'bg': (40, 40, 90), 'object': (255, 255, 200),
           'button': W, 'mapchip': (120, 160, 200), 'window': W}
ROSTER = ('reimu marisa sakuya youmu alice udonge chirno tewi aya sanae eirin meirin lety yuka minoriko '
          'nitori iku parsee yugi orin murasa remilia yuyuko suika eiki kanako tenko utsuho hijiri yukari '
          'flan ran moko suwako koishi nue kyoko yoshika').split()
WIDE = {'meirin': 120, 'iku': 120, 'suwako': 120}
TEXTURES = (
    [('chara', n, WIDE.get(n, 96), 256) for n in ROSTER]
    + [('chara', n, w, h) for n, w, h in [
        ('oni', 96, 256), ('namusan', 96, 256), ('shanhai', 32, 256), ('fairy', 24, 256), ('redfairy', 24, 256),
        ('yamame', 96, 256), ('bro', 128, 512), ('stgmari', 96, 96), ('chara_kanako', 96, 256),
        ('kedama', 48, 256), ('gfairy', 24, 256)]]
    + [('icon', n, 128, 128) for n in ROSTER[:32] + ['random'] + ROSTER[32:]
       + 'rumia kaguya kisume wriggle komachi satori patchouli kogasa momiji keine yamame'.split()]
    + [('bg', n, w, h) for n, w, h in [
        ('title', 640, 480), ('solvetra', 1024, 1024), ('test', 16, 16), ('select', 640, 480), ('score', 640, 480),
        ('water1', 64, 64), ('water2', 128, 128), ('magma', 128, 128), ('banbu', 640, 480)]]
    + [('window', n, w, h) for n, w, h in [
        ('black', 64, 64), ('blackBoard', 64, 64), ('rule', 1280, 32), ('select', 500, 510), ('stage', 300, 120),
        ('caption', 640, 200), ('dicesion', 256, 64), ('CharaBack', 512, 256), ('moji', 512, 384),
        ('state', 224, 208), ('damage', 120, 16), ('star', 28, 128)]]
    + [('button', n, w, h) for n, w, h in [('word', 680, 480), ('ascii', 320, 32), ('score', 382, 290)]]
    + [('mapchip', n, 128, 32) for n in ('ice', 'magma', 'trap')]
    + [('object', n, w, h) for n, w, h in [
        ('meny', 512, 448), ('shot1', 481, 513), ('circle_s', 128, 128), ('okayu', 160, 38), ('attack', 16, 16),
        ('effect', 256, 64), ('yuki', 64, 32), ('ice', 12, 56), ('heart', 32, 32), ('arm', 49, 128),
        ('amulet', 192, 192), ('zayaku', 32, 32), ('myon', 32, 256), ('wave', 32, 32), ('onbasira', 792, 64),
        ('unzan', 64, 64), ('meat', 32, 32), ('fire', 64, 16), ('bomb', 880, 80), ('sanaebomb', 224, 32),
        ('ddd', 64, 64), ('mf', 512, 256), ('wara', 160, 256), ('dead', 1600, 160), ('thunder', 96, 128),
        ('press', 64, 80), ('yuyuko', 512, 64), ('remilia', 24, 32), ('sanaFloat', 192, 32), ('blood', 128, 32), ('byakuren', 704, 64),
        ('yamamenet', 32, 32)]]
)
BLACK = ('black', 'blackBoard')
SOUNDS = ('amulet arm attackHeavy attackLight ayaShutter ayaSkill blast caution change chibi chibidead circle '
          'crash cursor1 cursor2 cursor3 daretoku death drill efbvoice fall flanmove freeze gameEnd gameStart '
          'goddie heavybomb hitHeavy hitLight ice1 ice2 ice3 item jump kanakoCharge lety lightbomb lightBomb '
          'meteo missle munenmusou nife nife2 page pathu pichun pless point sakuyaEnd sakuyaSkill sakuyaSucces '
          'shot1 shot2 shot3 snow spell step suikacharge sukima switch udonge warp01 yoshika yoshikabite youmu '
          'zayaku').split()


def png(width, height, rgb):
    def chunk(kind, data):
        return struct.pack('>I', len(data)) + kind + data + struct.pack('>I', zlib.crc32(kind + data))
    row = b'\0' + bytes(rgb) * width
    return (b'\x89PNG\r\n\x1a\n' + chunk(b'IHDR', struct.pack('>IIBBBBB', width, height, 8, 2, 0, 0, 0))
            + chunk(b'IDAT', zlib.compress(row * height, 9)) + chunk(b'IEND', b''))


def wav(samples=800, rate=8000):
    data = b'\x80' * samples
    return (b'RIFF' + struct.pack('<I', 36 + len(data)) + b'WAVE'
            + b'fmt ' + struct.pack('<IHHIIHH', 16, 1, 1, rate, rate, 1, 8)
            + b'data' + struct.pack('<I', len(data)) + data)


entries = [('%s/%s.png' % (g, n), png(w, h, (0, 0, 0) if n in BLACK else COLOURS[g])) for g, n, w, h in TEXTURES]
entries += [('se/%s.wav' % n, wav()) for n in SOUNDS]
index = ''.join('%s:%d\n' % (name, len(data)) for name, data in entries).encode('shift_jis')
here = os.path.dirname(os.path.abspath(__file__))
with open(os.path.join(here, 'rkey.dat'), 'wb') as f:
    f.write(bytes((b - 1) & 0xFF for b in reversed(index)))
with open(os.path.join(here, 'resource.dat'), 'wb') as f:
    f.write(b''.join(data for _, data in entries))
