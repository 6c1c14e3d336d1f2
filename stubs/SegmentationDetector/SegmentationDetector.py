# Stand-in for the segmentation network helper (AI/SegmentationDetector/scr/SegmentationDetector.py)
# whose weights can't be had. It speaks the PythonBridge line protocol: prints "Start Successful",
# then for each line {"detect": framePath} writes a colour mask PNG and answers
# {"status": true, "data": maskPath, "colors": [[r, g, b], ...]}, or
# {"status": false, "message": ...} when it can't read the frame. It reads 8-bit non-interlaced
# PNG frames with the standard library alone and splits the pixels into a dark and a bright class
# at the brightness threshold that best separates them (Otsu), one colour a class.
import json
import os
import struct
import sys
import tempfile
import zlib

CLASS_COLORS = [(255, 0, 0), (0, 255, 0)]
CHANNELS = {0: 1, 2: 3, 3: 1, 4: 2, 6: 4}


def read_png(path):
    """Gives width, height and the rows of brightness values (0..255) of a PNG."""
    with open(path, "rb") as f:
        data = f.read()
    if data[:8] != b"\x89PNG\r\n\x1a\n":
        raise ValueError("not a PNG file: " + path)
    pos, idat, palette = 8, b"", None
    while pos < len(data):
        length, kind = struct.unpack(">I4s", data[pos:pos + 8])
        body = data[pos + 8:pos + 8 + length]
        if kind == b"IHDR":
            width, height, depth, color, _, _, interlace = struct.unpack(">IIBBBBB", body)
        elif kind == b"PLTE":
            palette = [tuple(body[i:i + 3]) for i in range(0, len(body), 3)]
        elif kind == b"IDAT":
            idat += body
        pos += 12 + length
    if depth != 8 or interlace != 0 or color not in CHANNELS:
        raise ValueError("only 8-bit non-interlaced PNG frames are read")
    step = CHANNELS[color]
    raw = zlib.decompress(idat)
    stride = width * step
    rows, previous = [], bytearray(stride)
    for y in range(height):
        start = y * (stride + 1)
        kind, line = raw[start], bytearray(raw[start + 1:start + 1 + stride])
        for i in range(stride):
            left = line[i - step] if i >= step else 0
            up = previous[i]
            corner = previous[i - step] if i >= step else 0
            if kind == 1:
                line[i] = (line[i] + left) & 255
            elif kind == 2:
                line[i] = (line[i] + up) & 255
            elif kind == 3:
                line[i] = (line[i] + (left + up) // 2) & 255
            elif kind == 4:
                p = left + up - corner
                pa, pb, pc = abs(p - left), abs(p - up), abs(p - corner)
                line[i] = (line[i] + (left if pa <= pb and pa <= pc else up if pb <= pc else corner)) & 255
        previous = line
        if color == 3:
            pixels = [palette[v] for v in line]
        elif step >= 3:
            pixels = [line[i:i + 3] for i in range(0, stride, step)]
        else:
            pixels = [(v, v, v) for v in line[::step]]
        rows.append([(299 * p[0] + 587 * p[1] + 114 * p[2]) // 1000 for p in pixels])
    return width, height, rows


def otsu(rows):
    """The threshold that best separates the brightness values into two classes."""
    histogram = [0] * 256
    for row in rows:
        for v in row:
            histogram[v] += 1
    total = sum(histogram)
    total_sum = sum(i * n for i, n in enumerate(histogram))
    best, best_t, count, partial = -1.0, 0, 0, 0
    for t in range(256):
        count += histogram[t]
        partial += t * histogram[t]
        if count == 0 or count == total:
            continue
        dark, bright = partial / count, (total_sum - partial) / (total - count)
        between = count * (total - count) * (dark - bright) ** 2
        if between > best:
            best, best_t = between, t
    return best_t


def write_png(path, width, height, rows):
    """Writes rows of (r, g, b) pixels as an 8-bit RGB PNG."""
    raw = b"".join(b"\x00" + bytes(c for pixel in row for c in pixel) for row in rows)

    def chunk(kind, body):
        return struct.pack(">I", len(body)) + kind + body + struct.pack(">I", zlib.crc32(kind + body) & 0xffffffff)

    with open(path, "wb") as f:
        f.write(b"\x89PNG\r\n\x1a\n")
        f.write(chunk(b"IHDR", struct.pack(">IIBBBBB", width, height, 8, 2, 0, 0, 0)))
        f.write(chunk(b"IDAT", zlib.compress(raw)))
        f.write(chunk(b"IEND", b""))


def detect(frame_path, mask_path):
    width, height, rows = read_png(frame_path)
    threshold = otsu(rows)
    classes = [[1 if v > threshold else 0 for v in row] for row in rows]
    present = sorted({c for row in classes for c in row})
    write_png(mask_path, width, height, [[CLASS_COLORS[c] for c in row] for row in classes])
    return [list(CLASS_COLORS[c]) for c in present]


def main():
    mask_path = os.path.join(tempfile.gettempdir(), "segmentation_mask_%d.png" % os.getpid())
    print("Start Successful", flush=True)
    while True:
        line = sys.stdin.readline()
        if not line:
            break
        try:
            colors = detect(json.loads(line)["detect"], mask_path)
            answer = {"status": True, "data": mask_path, "colors": colors}
        except Exception as error:
            answer = {"status": False, "message": str(error)}
        print(json.dumps(answer), flush=True)


if __name__ == "__main__":
    main()
