using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using Xunit;

/// <summary>The stand-ins of the game's web servers (stubs/Servers), called the way the game's scripts call them.</summary>
public class ServersTests : IDisposable
{
    readonly string data = Path.Combine(Path.GetTempPath(), "servers-tests-" + Guid.NewGuid().ToString("N"));
    readonly HttpListener listener;
    readonly string root;
    readonly HttpClient client = new HttpClient();

    public ServersTests()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        listener = Servers.Start(port, data);
        root = "http://127.0.0.1:" + port + "/";
    }

    public void Dispose()
    {
        listener.Stop();
        client.Dispose();
        if (Directory.Exists(data)) Directory.Delete(data, true);
    }

    string Get(string url) => client.GetStringAsync(root + url).Result;

    string Post(string url, params string[] fields)
    {
        var form = new List<KeyValuePair<string, string>>();
        for (int i = 0; i < fields.Length; i += 2) form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
        var response = client.PostAsync(root + url, new FormUrlEncodedContent(form)).Result;
        Assert.True(response.IsSuccessStatusCode, url + ": " + response.StatusCode);
        return response.Content.ReadAsStringAsync().Result;
    }

    const string Room = "www.billiards-lobby.example/BilliardsRoom/";

    /// <summary>GUIQuabetix.Login after the check: blab.php, and the id at line 7 when there are more than 8 lines.</summary>
    string Blab(string statusAndName)
    {
        string[] lines = Get(Room + "blab.php?blab_name=" + Uri.EscapeDataString(statusAndName)).Split('\n');
        Assert.True(lines.Length > 8);
        return lines[7].Replace("parseInt('", "").Replace("ajx_user=", "").Replace("');", "");
    }

    string Beam(string id, string name, string lastID, string line = null)
    {
        var fields = new List<string> { "ajx_user", id, "ajx_name", "available#" + name, "ajx_last", lastID, "ajx_zone", "0", "rnd", "36843314" };
        if (line != null) fields.AddRange(new[] { "ajx_line", line, "ajx_lbiu", "000", "ajx_lclr", "0" });
        return Post(Room + "aroom.php", fields.ToArray());
    }

    /// <summary>The answer of aroom.php cut exactly as GUIQuabetix.Beam cuts it: lastID, users (status, name), lines (sender, text).</summary>
    static (string lastID, List<(string status, string name)> users, List<(string from, string text)> lines) CutAsBeam(string tmpmsg)
    {
        string lastID = tmpmsg.Substring(0, tmpmsg.IndexOf("^"));
        tmpmsg = tmpmsg.Substring(tmpmsg.IndexOf("^") + 1);
        string tmpstatus = tmpmsg.Substring(0, tmpmsg.IndexOf("^")) + "|";
        tmpmsg = tmpmsg.Substring(tmpmsg.IndexOf("^") + 1) + "|";
        var users = new List<(string, string)>();
        while (tmpmsg.Length > 1)
        {
            if (tmpmsg.Substring(0, tmpmsg.IndexOf("*")).ToLower().IndexOf("quabetix") < 0)
            {
                string tmpuser = tmpmsg.Substring(0, tmpmsg.IndexOf("*"));
                users.Add((tmpuser.Substring(0, tmpuser.IndexOf("#")), tmpuser.Substring(tmpuser.IndexOf("#") + 1)));
            }
            tmpmsg = tmpmsg.Substring(tmpmsg.IndexOf("|") + 1);
        }
        var lines = new List<(string, string)>();
        while (tmpstatus.Length > 1)
        {
            tmpstatus = tmpstatus.Substring(tmpstatus.IndexOf("*") + 1);
            string tmpstatus2 = tmpstatus.Substring(tmpstatus.IndexOf("#") + 1, tmpstatus.IndexOf("*") - tmpstatus.IndexOf("#") - 1);
            tmpstatus = tmpstatus.Substring(tmpstatus.IndexOf("*") + 1);
            string tmpmsg2 = tmpstatus.Substring(0, tmpstatus.IndexOf("|"));
            tmpstatus = tmpstatus.Substring(tmpstatus.IndexOf("|") + 1);
            lines.Add((tmpstatus2, tmpmsg2));
        }
        return (lastID, users, lines);
    }

    [Fact]
    public void TheLobbyLogsInTwoUsersPassesALineFromOneToTheOtherAndLogsThemOut()
    {
        string alice = Blab("available#Alice"), bob = Blab("available#Bob");
        Assert.NotEqual(alice, bob);
        Assert.True(Get(Room + "blab.php?blab_name=" + Uri.EscapeDataString("available#Alice")).Split('\n').Length < 9); // already in

        // Login's check of who is in, as the pseudo user 1, which Beam leaves out and logout.php?name=00001 removes
        Post(Room + "aroom.php", "ajx_user", "1", "ajx_name", "checking#quabeTix", "ajx_last", "0", "ajx_zone", "0", "rnd", "36843315");
        Assert.Contains("checking#quabeTix*1", Beam(alice, "Alice", "0"));
        Get(Room + "logout.php?name=00001");
        Assert.DoesNotContain("quabeTix", Beam(alice, "Alice", "0"));

        var seen = CutAsBeam(Beam(alice, "Alice", "0"));
        Assert.Equal(new[] { ("available", "Alice"), ("available", "Bob") }, seen.users.OrderBy(u => u.name));
        Assert.Empty(seen.lines);
        Assert.Equal(new[] { ("available", "Alice"), ("available", "Bob") }, CutAsBeam(Beam(bob, "Bob", "0")).users.OrderBy(u => u.name));

        Beam(bob, "Bob", "0", "Send Message from Bob to Alice :hi | there ^^");
        var after = CutAsBeam(Beam(alice, "Alice", seen.lastID));
        Assert.Equal(("Bob", "Send Message from Bob to Alice :hi   there   "), Assert.Single(after.lines));
        Assert.True(int.Parse(after.lastID) > int.Parse(seen.lastID));
        Assert.Empty(CutAsBeam(Beam(alice, "Alice", after.lastID)).lines); // seen once only
        Assert.Single(CutAsBeam(Beam(alice, "Alice", "0")).lines);       // a new client gets the lines kept

        Get(Room + "logout.php?name=" + bob); // GUIQuabetix.Logout
        Assert.Equal(new[] { ("available", "Alice") }, CutAsBeam(Beam(alice, "Alice", after.lastID)).users);
        Get(Room + "login.php?blab_name=Alice"); // Ball_Spin_9Ball.Logout
        Assert.Empty(CutAsBeam(Post(Room + "aroom.php", "ajx_user", "", "ajx_name", "", "ajx_last", "0")).users);
    }

    [Fact]
    public void TheLicenceServerRefuses()
    {
        string folder = "www.quabetix.example/pppelmfhustyeurmnv/";
        string dates = Post(folder + "SQLCheckDates2.php", "id", "null", "Game", "Billiards", "Email", "someone@example.com", "Hash", "0");
        Assert.Contains("Error.", dates); // GUIAbout.VerifyPurchase reads the text after "Error. "
        Assert.Contains("There is no purchase from this email address", dates.Substring(7));
        Assert.Equal("", Post(folder + "SQLCheck.php", "id", "null", "Game", "Billiards", "Key", "ABCD-1234"));
    }

    [Fact]
    public void TheAudioHostListsSongsAsRadioStationReadsThemAndServesEachAsASilentWavOfItsLength()
    {
        string url = Get("www.audio-host.example/audio/billiardsurl.txt");
        Assert.StartsWith("http://www.audio-host.example/", url);
        string[] songs = Get("www.audio-host.example/audio/billiardssongs.txt").Split('\n');
        Assert.NotEmpty(songs);
        foreach (string song in songs)
        {
            string[] info = song.Split(',');
            int seconds = int.Parse(info[2]);
            Assert.InRange(seconds, 20, 40);
            byte[] wav = client.GetByteArrayAsync(root + url.Substring("http://".Length) + info[0].Replace(" ", "") + ".ogg").Result;
            Assert.Equal("RIFFWAVE", Encoding.ASCII.GetString(wav, 0, 4) + Encoding.ASCII.GetString(wav, 8, 4));
            Assert.Equal(seconds, (wav.Length - 44) / BitConverter.ToInt32(wav, 28)); // as UnityEngine.WWW.GetAudioClip measures it
        }
        Assert.Equal(HttpStatusCode.NotFound, client.GetAsync(root + "www.audio-host.example/audio/songs/NoSuchSong.ogg").Result.StatusCode);
    }
}
