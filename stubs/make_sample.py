#!/usr/bin/env python3
"""Writes sample.sie beside this script: the small SIE file that the README's start command opens
and the tests read. Blocks and records are laid out as ../shared/NOTES.md describes."""
import os
import struct

SYNC = 0x51EDA7A0


def block(group, payload):
    size = len(payload) + 20
    return struct.pack(">III", size, group, SYNC) + payload + struct.pack(">II", 0, size)


def records(messages):
    return b"".join(struct.pack(">dI", i * 0.1, len(m)) + m for i, m in enumerate(messages))


def tags(**values):
    return "".join('<tag id="%s">%s</tag>' % (k.replace("__", ":"), v) for k, v in values.items())


# (name, group, tags, data blocks of messages)
CHANNELS = [
    ("CAN bus", 2, tags(core__description="CAN frames", quatezo__message_format="CAN", core__sample_rate="1000"),
     [[b"\x01\x02\x03\x04", b"\x05\x06"], [b"\x07\x08\x09"]]),
    ("CAN legacy", 3, tags(core__description="CAN frames by data type", data_type="message_can",
                           quatezo__armada_input_metadata='{"sample_rate_legacy_uncorrected": 500}', core__sample_rate="1000"),
     [[b"\x10\x11", b"\x12"]]),
    ("Camera", 4, tags(core__description="Front camera", quatezo__message_format="image/jpeg",
                       quatezo__armada_input_metadata="{not json", core__sample_rate="30"),
     [[b"\xff\xd8frame one\xff\xd9", b"\xff\xd8frame two\xff\xd9"]]),
    ("GPS", 5, tags(core__description="Receiver position", quatezo__message_format="text/nmea"),
     [[b"$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47\r\n"],
      [b"$GPGGA,123520,4807.040,N,01131.002,E,1,08,0.9,545.5,M,46.9,M,,*41\r\n"]]),
    ("Log", 6, tags(core__description="Operator notes", quatezo__message_format="text/plain", core__sample_rate="2"),
     [[b"Engine started\n", b"Lap one\n"], [b"Engine stopped\n"]]),
    ("Temperature", 7, tags(core__description="Coolant temperature", data_type="float64", core__sample_rate="12.5")
     + '<dim index="1"><tag id="quatezo:message_format">text/plain</tag></dim>', []),
]


def main():
    chans = ['<ch id="%d" name="%s" group="%d">%s</ch>' % (i, name, group, body)
             for i, (name, group, body, _) in enumerate(CHANNELS)]
    xml = ('<?xml version="1.0" encoding="UTF-8"?>\n<sie version="1.0">'
           '<test id="0">' + "".join(chans[:3]) + "</test>" + "".join(chans[3:])).encode()
    out = block(0, xml[:len(xml) // 2]) + block(0, xml[len(xml) // 2:]) + block(1, b"index")
    for _, group, _, blocks in CHANNELS:
        out += b"".join(block(group, records(messages)) for messages in blocks)
    with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "sample.sie"), "wb") as f:
        f.write(out)


if __name__ == "__main__":
    main()
