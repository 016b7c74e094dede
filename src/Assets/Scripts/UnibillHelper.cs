using System;
using UnityEngine;

// Ties Unibiller to the About screen: the items sold (license, 10 tokens, subscription) with their prices,
// whether the store is ready and whether a purchase was started.
[Serializable]
public class UnibillHelper : MonoBehaviour
{
	[NonSerialized] public static bool IAPready;
	[NonSerialized] public static bool purchaseInitiated;
	[NonSerialized] public static PurchasableItem[] items = new PurchasableItem[0];
}
