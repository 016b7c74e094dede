using System.Net.NetworkInformation;

// The MAC address of the first network card that has one (Windows), as GUIAbout registers it.
public class MacFinder
{
	public static string GetMacAddress()
	{
		foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
		{
			string mac = nic.GetPhysicalAddress().ToString();
			if (mac != string.Empty && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
				return mac;
		}
		return string.Empty;
	}
}
