// Stand-in for Unity's assets and render components (Texture2D, RenderTexture, Sprite, TextAsset, Font, Camera, Canvas, CanvasGroup, ParticleSystem, AudioSource).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine;

public partial class Texture : Object
{
    public int width { get; set; }
    public int height { get; set; }
}

public partial class Texture2D : Texture
{
    public Texture2D(int width, int height) { this.width = width; this.height = height; }
    /// <summary>
    /// Copies nothing in this stub; Unity copies the pixels of the active render target into the
    /// texture.
    /// </summary>
    public void ReadPixels(Rect source, int destX, int destY) { }
    public void Apply() { }
    /// <summary>
    /// Checks only for the PNG signature letters and reads width and height from the header. It
    /// keeps no pixels and rejects JPG data, which Unity also decodes.
    /// </summary>
    public bool LoadImage(byte[] data)
    {
        if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
        width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
        height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
        return true;
    }

    /// <summary>
    /// Writes a white image of the current size whatever the texture holds, unlike Unity, which
    /// encodes the texture's actual pixels.
    /// </summary>
    public byte[] EncodeToPNG()
    {
        int row = width * 3 + 1;
        var raw = new byte[row * height];
        for (int y = 0; y < height; y++) Array.Fill(raw, (byte)255, y * row + 1, row - 1);
        var z = new MemoryStream();
        using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw);
        var ms = new MemoryStream();
        ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        var ihdr = new byte[13]; BE(ihdr, 0, width); BE(ihdr, 4, height); ihdr[8] = 8; ihdr[9] = 2;
        Chunk(ms, "IHDR", ihdr); Chunk(ms, "IDAT", z.ToArray()); Chunk(ms, "IEND", Array.Empty<byte>());
        return ms.ToArray();
    }
    static void BE(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
    static void Chunk(Stream s, string type, byte[] data)
    {
        var b = new byte[data.Length + 12];
        BE(b, 0, data.Length); Encoding.ASCII.GetBytes(type, 0, 4, b, 4); data.CopyTo(b, 8);
        uint c = 0xFFFFFFFF;
        for (int i = 4; i < data.Length + 8; i++) { c ^= b[i]; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; }
        BE(b, data.Length + 8, (int)~c);
        s.Write(b);
    }

    public byte[] EncodeToJPG() => EncodeToJPG(75);
    /// <summary>
    /// The quality argument is ignored and no pixel data is encoded, unlike Unity.
    /// </summary>
    public byte[] EncodeToJPG(int quality)
    {
        var o = new List<byte> { 0xFF, 0xD8 };
        void Seg(int m, params byte[] d) { o.AddRange(new byte[] { 0xFF, (byte)m, (byte)((d.Length + 2) >> 8), (byte)(d.Length + 2) }); o.AddRange(d); }
        Seg(0xDB, new byte[] { 0 }.Concat(Enumerable.Repeat((byte)1, 64)).ToArray());
        Seg(0xC0, 8, (byte)(height >> 8), (byte)height, (byte)(width >> 8), (byte)width, 1, 1, 0x11, 0);
        var dc = new byte[19]; dc[1] = 1; dc[2] = 1; dc[18] = 10; Seg(0xC4, dc);
        var ac = new byte[18]; ac[0] = 0x10; ac[1] = 1; Seg(0xC4, ac);
        Seg(0xDA, 1, 1, 0, 0, 63, 0);
        int acc = 0, n = 0;
        void Put(int bits, int len)
        {
            for (int i = len - 1; i >= 0; i--)
            {
                acc = (acc << 1) | ((bits >> i) & 1);
                if (++n == 8) { o.Add((byte)acc); if (acc == 0xFF) o.Add(0); acc = n = 0; }
            }
        }
        int blocks = ((width + 7) / 8) * ((height + 7) / 8);
        Put(2, 2); Put(1016, 10); Put(0, 1);
        for (int i = 1; i < blocks; i++) Put(0, 2);
        if (n > 0) Put(0xFF, 8 - n);
        o.Add(0xFF); o.Add(0xD9);
        return o.ToArray();
    }
}

public partial class RenderTexture : Texture
{
    public static RenderTexture active { get; set; }
    public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
}

public partial class Sprite : Object
{
    [Newtonsoft.Json.JsonProperty] public Rect rect { get; private set; }
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { rect = rect, _name = texture?.name ?? "" };
}

public partial class TextAsset : Object
{
    public TextAsset(string text) { this.text = text; }
    public string text { get; }
}

public partial class Font : Object { }

public partial class AudioSource : Behaviour
{
    public bool isPlaying { get; private set; }
    public void Play() => isPlaying = true;
    public void Pause() => isPlaying = false;
}

public partial class Camera : Behaviour
{
    public static Camera main
    {
        get
        {
            var cams = Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
            // Falls back to any enabled camera when none is tagged MainCamera, where Unity returns
            // null.
            return cams.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cams.FirstOrDefault();
        }
    }
    public RenderTexture targetTexture { get; set; }
    public float orthographicSize { get; set; } = 5;
    public void Render() { }
}

public partial class Canvas : Behaviour
{
    public Camera worldCamera { get; set; }
}

public partial class CanvasGroup : Behaviour
{
    public float alpha { get; set; } = 1;
    public bool blocksRaycasts { get; set; } = true;
}

public partial class ParticleSystem : Component { }
