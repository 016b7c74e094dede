// A plain stand-in of the online lobby (www.billiards-lobby.example) for this machine's loopback: the room
// (aroom.php) really keeps its users and lines in memory; blab.php logs in, logout.php and login.php log out.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal class Lobby
{
    public const string Host = "www.billiards-lobby.example";
    static readonly TimeSpan UserLife = TimeSpan.FromSeconds(10), LineLife = TimeSpan.FromSeconds(30);

    class User { public int Id; public string Status, Name; public DateTime Seen; }
    class Line { public int Id; public string Who, Text; public DateTime Time; }

    readonly object gate = new object();
    readonly SortedDictionary<int, User> users = new SortedDictionary<int, User>();
    readonly List<Line> lines = new List<Line>();
    int lastLine, lastUser = 1; // user 1 is the pseudo user "checking#quabeTix" of GUIQuabetix.Login

    public string Answer(Call call)
    {
        switch (call.Path)
        {
            case "BilliardsRoom/aroom.php": return Room(call.Fields["ajx_user"], call.Fields["ajx_name"], call.Fields["ajx_last"], call.Fields["ajx_line"]);
            case "BilliardsRoom/blab.php": return Blab(call.Fields["blab_name"] ?? string.Empty);
            case "BilliardsRoom/logout.php":
                lock (gate) if (int.TryParse(call.Fields["name"], out int id)) users.Remove(id);
                return "OK";
            case "BilliardsRoom/login.php":
                string name = Split(call.Fields["blab_name"] ?? string.Empty).name;
                lock (gate) foreach (var user in users.Values.Where(u => name.Length > 0 && u.Name == name).ToList()) users.Remove(user.Id);
                return "OK";
            case "BilliardsRoom/MyIP.php": return call.Address;
            case "Billiards/servers.txt": // master server, NAT facilitator, proxy, connection tester: address and port of each
                return "127.0.0.1\n23466\n127.0.0.1\n50005\n127.0.0.1\n10746\n127.0.0.1\n10737";
            case "forum/GameLogin.php": return "NOT AUTHORIZED"; // the forum's sign-in is not rebuilt
            default: return null;
        }
    }

    /// <summary>"status#name" cut at its first "#" (no "#": no status), without the characters that cut the room's answer.</summary>
    static (string status, string name) Split(string who)
    {
        who = Clean(who).Replace("*", "");
        int hash = who.IndexOf('#');
        return hash < 0 ? (string.Empty, who) : (who.Substring(0, hash), who.Substring(hash + 1));
    }

    static string Clean(string text) => new string((text ?? string.Empty).Select(c => c == '|' || c == '^' || c == '\n' || c == '\r' ? ' ' : c).ToArray());

    void Expire(DateTime now)
    {
        foreach (var user in users.Values.Where(u => now - u.Seen > UserLife).ToList()) users.Remove(user.Id);
        lines.RemoveAll(l => now - l.Time > LineLife);
    }

    /// <summary>Marks the user present, posts its line if any, and answers "lastID^lines newer than last^users":
    /// each line "id*status#name*text|", the users "status#name*id" separated by "|".</summary>
    string Room(string userField, string nameField, string lastField, string lineField)
    {
        var now = DateTime.UtcNow;
        lock (gate)
        {
            Expire(now);
            var (status, name) = Split(nameField);
            if (int.TryParse(userField, out int id))
                users[id] = new User { Id = id, Status = status, Name = name, Seen = now };
            if (!string.IsNullOrEmpty(lineField))
                lines.Add(new Line { Id = ++lastLine, Who = status + "#" + name, Text = Clean(lineField), Time = now });
            if (!int.TryParse(lastField, out int last) || last > lastLine) last = 0; // a lastID from before a restart: all lines kept
            var answer = new StringBuilder().Append(lastLine).Append('^');
            foreach (var line in lines.Where(l => l.Id > last))
                answer.Append(line.Id).Append('*').Append(line.Who).Append('*').Append(line.Text).Append('|');
            answer.Append('^').Append(string.Join("|", users.Values.Where(u => u.Name.Length > 0).Select(u => u.Status + "#" + u.Name + "*" + u.Id)));
            return answer.ToString();
        }
    }

    /// <summary>Logs in "status#name": a new user id at line 7 of a 10-line page; 3 lines when that name is already in the room.
    /// (The game puts the "#" raw in the address, so it usually arrives as a fragment that is not sent: then only the status
    /// comes, and the name is learnt from the first call to aroom.php.)</summary>
    string Blab(string blabName)
    {
        var (status, name) = blabName.Contains('#') ? Split(blabName) : (Clean(blabName), string.Empty);
        var now = DateTime.UtcNow;
        lock (gate)
        {
            Expire(now);
            if (name.Length > 0 && users.Values.Any(u => u.Name == name))
                return "<script type=\"text/javascript\">\nalert('This name is already in the room.');\n</script>";
            int id = ++lastUser;
            users[id] = new User { Id = id, Status = status, Name = name, Seen = now };
            return string.Join("\n",
                "<script type=\"text/javascript\">",
                "// BilliardsRoom: login of user " + id,
                "var ajx_room='BilliardsRoom';",
                "var ajx_zone=0;",
                "var ajx_last=" + lastLine + ";",
                "var ajx_user=0;",
                "// the id to send as ajx_user with every call to aroom.php",
                "ajx_user=parseInt('" + id + "');",
                "ajx_start();",
                "</script>");
        }
    }
}
