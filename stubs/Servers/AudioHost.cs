// A plain stand-in of the audio host (www.audio-host.example) for this machine's loopback: the songs' address and list
// that RadioStation reads, and each listed song as a blank placeholder: a silent WAV as long as the song.
using System;
using System.IO;
using System.Linq;
using System.Text;

internal static class AudioHost
{
    public const string Host = "www.audio-host.example";
    const string Songs = "Break Shot Blues,House Band,20\nCorner Pocket,House Band,30\nSide Spin Waltz,Felt Quartet,40"; // name,artist,seconds

    public static byte[] Answer(Call call, string dataFolder)
    {
        if (call.Path == "audio/billiardsurl.txt") return Encoding.UTF8.GetBytes("http://" + Host + "/audio/songs/");
        if (call.Path == "audio/billiardssongs.txt") return Encoding.UTF8.GetBytes(Songs);
        if (!call.Path.StartsWith("audio/songs/", StringComparison.Ordinal) || !call.Path.EndsWith(".ogg", StringComparison.Ordinal)) return null;
        // the songs of the list in use (the data folder may hold another one), each named as RadioStation names its file
        byte[] list = Servers.FromDataFolder(dataFolder, Host, "audio/billiardssongs.txt");
        string file = call.Path.Substring("audio/songs/".Length);
        var song = (list != null ? Encoding.UTF8.GetString(list) : Songs).Split('\n').Select(l => l.Split(','))
            .FirstOrDefault(f => f.Length > 2 && f[0].Replace(" ", "") + ".ogg" == file);
        return song != null && int.TryParse(song[2].Trim(), out int seconds) && seconds > 0 ? SilentWav(seconds) : null;
    }

    /// <summary>A RIFF/WAVE file, 8000 Hz, 8-bit mono, of silence (samples of 128).</summary>
    public static byte[] SilentWav(int seconds)
    {
        const int rate = 8000;
        int size = rate * seconds;
        var wav = new byte[44 + size];
        var w = new BinaryWriter(new MemoryStream(wav));
        w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + size); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
        w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate); w.Write((short)1); w.Write((short)8);
        w.Write(Encoding.ASCII.GetBytes("data")); w.Write(size);
        Array.Fill(wav, (byte)128, 44, size);
        return wav;
    }
}
