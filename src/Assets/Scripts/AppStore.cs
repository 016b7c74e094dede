using System;

// Where this copy of the game is sold: 0 is the game's own web store (version check, PayPal),
// 1 to 5 are the app stores that sell through Unibill.
[Serializable]
public enum AppStore
{
	WebStore = 0,
	MacAppStore = 1,
	AppleAppStore = 2,
	GooglePlay = 3,
	AmazonAppstore = 4,
	WindowsStore = 5,
	TresDm = 6
}
