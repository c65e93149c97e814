#!/usr/bin/env python3
# Writes blank placeholder XACT banks (GameSounds.xgs, Waves.xwb, Themes.xsb,
# Sounds.xsb) beside this script. No XACT authoring tool runs on Linux, so the
# files are written by hand in the binary layout that MonoGame 3.8's own XACT
# readers (Audio/Xact/AudioEngine.cs, WaveBank.cs, SoundBank.cs) accept.
# Every cue plays the same short silent wave; themes loop for ever.
# All numbers are little-endian. Run: python3 make_banks.py
import os
import struct

HERE = os.path.dirname(os.path.abspath(__file__))

CATEGORIES = ["Global", "Default", "Theme", "Sound"]
WAVE_BANK = "Waves"
RATE = 11025                # 16-bit mono PCM (MonoGame reads XACT PCM as 16-bit)
SAMPLES = RATE // 10        # 0.1 s of silence
THEMES = ["MenuTheme", "GameTheme"]
SOUNDS = ["MouseEnter", "MouseClick", "UnitsMove", "UnitsTransport",
          "SelectBarrack", "SelectCannon", "SelectDrill", "SelectUnits",
          "CannonBuyAmmo", "CannonShot", "CreateBuilding", "CreateUnits"]

VOLUME_0DB = 0xB4           # XACT's byte code for 0 dB
LOOP_FOREVER = 255


def name64(text):
    return text.encode("ascii").ljust(64, b"\0")


def write(name, data):
    with open(os.path.join(HERE, name), "wb") as f:
        f.write(data)
    print("%-16s %5d bytes" % (name, len(data)))


def global_settings():
    """GameSounds.xgs: categories only; no variables, RPC curves or DSP."""
    header_size = 77
    cats_at = header_size
    names_at = cats_at + 10 * len(CATEGORIES)
    names = b"".join(c.encode("ascii") + b"\0" for c in CATEGORIES)
    end = names_at + len(names)
    header = b"XGSF" + struct.pack(
        "<HHHIIB" "7H" "11I",
        0, 42, 0, 0, 0, 1,                 # tool ver, format 42, crc, time, platform
        len(CATEGORIES), 0, 0, 0, 0, 0, 0,  # categories, variables, -, -, rpc, dsp presets, dsp params
        cats_at, end,                      # categories, variables
        0, 0, 0, 0,                        # (unused by MonoGame)
        names_at, end,                     # category names, variable names
        end, end, end)                     # rpc, dsp presets, dsp params
    assert len(header) == header_size
    cats = b""
    for i, _ in enumerate(CATEGORIES):
        parent = 0xFFFF if i == 0 else 0
        # max instances (255 = no limit), fade in/out ms, instance flags,
        # parent category, volume, visibility (2 = public)
        cats += struct.pack("<BHHBHBB", 255, 0, 0, 0, parent, VOLUME_0DB, 2)
    return header + cats + names


def wave_bank():
    """Waves.xwb: one in-memory bank with one silent wave."""
    data = bytes(2 * SAMPLES)
    bank_at, bank_size = 52, 96
    meta_at, meta_size = bank_at + bank_size, 24
    data_at = meta_at + meta_size
    segments = [(bank_at, bank_size), (meta_at, meta_size),
                (0, 0), (0, 0), (data_at, len(data))]
    header = b"WBND" + struct.pack("<II", 46, 44)      # version, header version
    header += b"".join(struct.pack("<II", *s) for s in segments)
    bank = struct.pack("<II", 0, 1) + name64(WAVE_BANK)  # flags (in memory), entries
    bank += struct.pack("<IIIIQ", meta_size, 0, 4, 0, 0)  # meta size, name size, alignment, compact fmt, build time
    # format: tag PCM (0) | channels << 2 | rate << 5 | block align << 23 | 16-bit << 31
    fmt = 0 | 1 << 2 | RATE << 5 | 2 << 23 | 1 << 31
    meta = struct.pack("<IIIIII", SAMPLES << 4, fmt, 0, len(data), 0, 0)
    return header + bank + meta + data


def sound_bank(bank, cues, category, loops):
    """A .xsb whose cues all play one sound: a clip with a single PlayWave event."""
    cue_names = b"".join(c.encode("ascii") + b"\0" for c in cues)
    header_size = 74 + 64                  # fixed fields, then the bank's name
    wavebanks_at = header_size
    cues_at = wavebanks_at + 64
    names_at = cues_at + 5 * len(cues)
    sound_at = names_at + len(cue_names)
    clip_events_at = sound_at + 10 + 9
    header = b"SDBK" + struct.pack(
        "<HHHIIB" "HHHHBHHH" "10I",
        0, 43, 0, 0, 0, 1,                 # tool ver, format 43, crc, time, platform
        len(cues), 0, 0, len(cues),        # simple cues, complex cues, -, all cues
        1, 1, len(cue_names), 0,           # wave banks, sounds, cue names length, -
        cues_at, 0, names_at, 0, 0, 0,     # simple cues, complex cues, cue names, ...
        wavebanks_at, 0, 0, sound_at)      # wave bank names, (hash tables), sounds
    header += name64(bank)
    assert len(header) == header_size
    # simple cue entries: flags, offset of the sound
    cue_table = b"".join(struct.pack("<BI", 0, sound_at) for _ in cues)
    # complex sound (flag 1): category, volume, pitch, priority, filter, 1 clip
    sound = struct.pack("<BHBhBHB", 1, CATEGORIES.index(category), VOLUME_0DB, 0, 0, 0, 1)
    # clip: volume, offset of its events, filter flags, filter frequency
    sound += struct.pack("<BIHH", VOLUME_0DB, clip_events_at, 0, 0)
    # one event: id 1 (play wave) at time 0, random offset, unknown, flags,
    # track 0 of wave bank 0, loop count, pan angle, pan arc
    events = struct.pack("<BIHBBHBBHH", 1, 1, 0, 0, 0, 0, 0, loops, 0, 0)
    return header + name64(WAVE_BANK) + cue_table + cue_names + sound + events


write("GameSounds.xgs", global_settings())
write("Waves.xwb", wave_bank())
write("Themes.xsb", sound_bank("Themes", THEMES, "Theme", LOOP_FOREVER))
write("Sounds.xsb", sound_bank("Sounds", SOUNDS, "Sound", 0))
