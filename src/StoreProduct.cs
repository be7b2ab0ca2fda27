/*
 * Holds one store product: title, description, price text and product identifier, set once by the
 * constructor and exposed through read-only properties.
 */
using UnityEngine;

/// <summary>
/// class of single product in store
/// </summary>
public class StoreProduct 
{
	private string _title;
	private string _description;
	/// <summary>
	/// Kept as the text given, not parsed into a number.
	/// </summary>
	private string _price;
	private string _productId;
	
	public StoreProduct(string title, string description, string price, string productId)
	{
		_title = title;
		_description = description;
		_price = price;
		_productId = productId;
	}


	public string Title
	{
		get
		{
			return _title;
		}
	}
	
	public string Description
	{
		get
		{
			return _description;
		}
	}
	
	public string Price
	{
		get
		{
			return _price;
		}
	}
	
	public string ProductIdentifier
	{
		get
		{
			return _productId;
		}
	}
}
