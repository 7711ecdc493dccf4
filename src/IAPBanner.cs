using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Jungle purchase banner; shows the store's price in its Text child.
/// </summary>
public class IAPBanner : MonoBehaviour
{
	public void SetPrice(string price)
	{
		GetComponentInChildren<Text>().text = price;
	}

	/// <summary>
	/// The store sent no price, so none is shown.
	/// </summary>
	public void ProductListError()
	{
		GetComponentInChildren<Text>().text = string.Empty;
	}
}
