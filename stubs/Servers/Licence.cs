// A plain stand-in of the maker's licence server (www.quabetix.example) and download site (www.quabetix.com) for this
// machine's loopback: every check answers "not registered", every registration is refused; nothing unlocks the game.
using System;

internal static class Licence
{
    public const string Host = "www.quabetix.example", DownloadsHost = "www.quabetix.com";
    const string Folder = "pppelmfhustyeurmnv/";

    public static string Answer(string host, Call call)
    {
        string path = call.Path;
        if (host == DownloadsHost) // the versions of the game itself (PlayIntroSound.gameversion, mayorversion)
            return path == "Billiards/downloads/version.txt" ? "9.1.0.0" : path == "Billiards/downloads/mayorversion.txt" ? "22" : null;
        if (path == "Payment/UseExpressCheckout.txt") return "false";
        if (!path.StartsWith(Folder, StringComparison.Ordinal) || !path.EndsWith(".php", StringComparison.Ordinal)) return null;
        string page = path.Substring(Folder.Length);
        if (page == "SQLCheckDates2.php") return "Error. There is no purchase from this email address"; // GUIAbout.VerifyPurchase
        if (page.EndsWith("Mod.php", StringComparison.Ordinal)) return "Error. Not registered";             // SQLMod, PPPMod, MSSMod
        return string.Empty; // SQLCheck, MSSCheck, PPPCheck, PPPSubs: an empty answer is "not registered"
    }
}
