/*
 * Persistent purchase bridge, reached through the static Instance set in Awake. On iOS, Awake
 * starts the native payment observer and requests prices for the fixed product id list.
 * ProductsPriceCallback parses the price results into productsDic for GetProductPrice.
 * PaymentCallback and RestoreCallback pass their string to the last callback given to
 * RequestPayment or RequestRestore. On Android, payment goes through the current activity's Pay
 * method, and AndroidCheckPurchase grants roles, coins or energy for a product id. On other
 * platforms RequestPayment calls the callback directly with the product id.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class InAppPurchase : MonoBehaviour
{
	private static InAppPurchase instance;

	private IOSCallback paymentCallback;

	private IOSCallback restoreCallback;

	private Action<bool> AndroidShareCallBack;

	private DateTime WaitTime;

	/// <summary>
	/// Maps product id to display price. It is filled by ProductsPriceCallback and
	/// AndroidSetLocaPrice and read by GetProductPrice, which returns an empty string for unknown
	/// ids.
	/// </summary>
	private Dictionary<string, string> productsDic = new Dictionary<string, string>();

	/// <summary>
	/// The whole array goes to the native price request. The item ids are the same ones
	/// AndroidCheckPurchase handles, and each role id ends in the role number that
	/// AndroidCheckPurchase parses.
	/// </summary>
	private string[] productsIdentifier = new string[]
	{
		"com.velralia.cubetraveler.item.01",
		"com.velralia.cubetraveler.item.02",
		"com.velralia.cubetraveler.item.03",
		"com.velralia.cubetraveler.item.04",
		"com.velralia.cubetraveler.item.06",
		"com.velralia.cubetraveler.role.1001",
		"com.velralia.cubetraveler.role.1002",
		"com.velralia.cubetraveler.role.1003",
		"com.velralia.cubetraveler.role.1004",
		"com.velralia.cubetraveler.role.1005",
		"com.velralia.cubetraveler.role.1006",
		"com.velralia.cubetraveler.role.1007",
		"com.velralia.cubetraveler.role.1008",
		"com.velralia.cubetraveler.role.1009",
		"com.velralia.cubetraveler.role.1011",
		"com.velralia.cubetraveler.role.1016",
		"com.velralia.cubetraveler.role.1020",
		"com.velralia.cubetraveler.role.1021",
		"com.velralia.cubetraveler.role.1025",
		"com.velralia.cubetraveler.role.1035",
		"com.velralia.cubetraveler.role.1041",
		"com.velralia.cubetraveler.role.1042",
		"com.velralia.cubetraveler.role.1043",
		"com.velralia.cubetraveler.role.1044",
		"com.velralia.cubetraveler.role.1045",
		"com.velralia.cubetraveler.role.1046",
		"com.velralia.cubetraveler.role.1047",
		"com.velralia.cubetraveler.role.1048",
		"com.velralia.cubetraveler.role.1049",
		"com.velralia.cubetraveler.role.1050",
		"com.velralia.cubetraveler.role.1051",
		"com.velralia.cubetraveler.role.1052"
	};

	[DllImport("__Internal")]
	private static extern void IosInitObserver();

	[DllImport("__Internal")]
	private static extern void IosRequestProductsPrice(int length, string[] productsId);

	[DllImport("__Internal")]
	private static extern void IosRequestPayment(string productId);

	[DllImport("__Internal")]
	private static extern void IosRequestRestore();

	private static Dictionary<string, int> qu;

	public static InAppPurchase Instance => instance;

	private void Awake()
	{
		instance = this;
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		if (IsIOS())
		{
			IosInitObserver();
			IosRequestProductsPrice(productsIdentifier.Length, productsIdentifier);
		}
	}

	public string GetProductPrice(string productId)
	{
		if (productsDic.ContainsKey(productId))
		{
			return productsDic[productId];
		}
		return string.Empty;
	}

	public void RequestPayment(string productId, IOSCallback callback)
	{
		if (IsIOS())
		{
			// Only the most recent callback is kept, so a newer request replaces an earlier
			// pending request's callback.
			paymentCallback = callback;
			IosRequestPayment(productId);
		}
		else if (IsAndroid())
		{
			AndroidRequestPayment(productId);
			paymentCallback = callback;
		}
		else if (callback != null)
		{
			callback(productId);
		}
	}

	public void RequestRestore(IOSCallback callback)
	{
		if (IsIOS())
		{
			restoreCallback = callback;
			IosRequestRestore();
		}
	}

	private bool IsIOS()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return true;
		}
		return false;
	}

	private bool IsAndroid()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			return true;
		}
		return false;
	}

	private void ProductsPriceCallback(string str)
	{
		// Expects entries of the form id=price separated by ';'. For example, "a=1;b=2;" gives two
		// entries, the empty piece after the trailing ';' is skipped, and a repeated id keeps its
		// last price.
		string[] products = str.Split(';');
		Debug.Log(str);
		foreach (string product in products)
		{
			if (!string.IsNullOrEmpty(product))
			{
				string[] pair = product.Split('=');
				productsDic[pair[0]] = pair[1];
			}
		}
	}

	private void PaymentCallback(string str)
	{
		if (paymentCallback != null)
		{
			paymentCallback(str);
		}
	}

	private void RestoreCallback(string str)
	{
		if (restoreCallback != null)
		{
			restoreCallback(str);
		}
	}

	private void AndroidRequestPayment(string sku)
	{
		AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
		androidJavaObject.Call("Pay", sku);
	}

	public void OpenShare(Action<bool> callback)
	{
		AndroidShareCallBack = callback;
		WaitTime = DateTime.Now;
	}

	private void AndroidShareEnd()
	{
		// Passes true only if more than 2 seconds have passed since OpenShare, e.g. returning
		// after 3 seconds gives true and after 1 second gives false.
		AndroidShareCallBack((DateTime.Now - WaitTime).TotalSeconds > 2);
	}

	private void AndroidBuy(string skuInfo)
	{
		if (paymentCallback != null)
		{
			paymentCallback(skuInfo);
		}
	}

	private void AndroidCheckPurchase(string skuInfo)
	{
		// Role ids carry the role number after the last dot, so an id ending in ".1005" adds role
		// 1005.
		if (skuInfo.StartsWith("com.velralia.cubetraveler.role."))
		{
			int num = skuInfo.LastIndexOf('.') + 1;
			int num2 = SimpleApi.ToInt(skuInfo.Substring(num));
			SaveDataManager<PlayerDataManager>.Instance.AddRole(num2);
			return;
		}
		// Items 01, 02 and 03 add 100, 600 and 1500 coins. Item 04 calls AddToMax, and item 06
		// raises the upper limit by 2 unless it is already at the limit. Any other id does
		// nothing.
		switch (skuInfo)
		{
		case "com.velralia.cubetraveler.item.01":
			SaveDataManager<PlayerDataManager>.Instance.AddCoins(100);
			break;
		case "com.velralia.cubetraveler.item.02":
			SaveDataManager<PlayerDataManager>.Instance.AddCoins(600);
			break;
		case "com.velralia.cubetraveler.item.03":
			SaveDataManager<PlayerDataManager>.Instance.AddCoins(1500);
			break;
		case "com.velralia.cubetraveler.item.04":
			SaveDataManager<EnergyManager>.Instance.AddToMax();
			break;
		case "com.velralia.cubetraveler.item.06":
			if (!SaveDataManager<EnergyManager>.Instance.IsUpperLimited())
			{
				SaveDataManager<EnergyManager>.Instance.AddUpperLimit(2);
			}
			break;
		}
	}

	private void AndroidSetLocaPrice(string skuInfo)
	{
		// Expects the id and price joined by '_', so "x_1.99" stores 1.99 for x.
		string[] pair = skuInfo.Split('_');
		productsDic[pair[0]] = pair[1];
	}
}
