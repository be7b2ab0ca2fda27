/*
 * Shows incoming Facebook requests as a vertically scrolling list, one instantiated prefab row per
 * request. AddItem builds a row, fills its texts, points its button back at ClickRequestButton and
 * asynchronously loads the sender's picture into the row's material. Update scrolls the pivot
 * while this object is dragged and otherwise eases it back toward its bounds. It lays the rows out
 * again whenever Items.Count no longer matches _itemsInitCount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook;

public class RequestSliderItems : MonoBehaviour {
	public GameObject ItemPrefab;
	public Transform ItemsPivot;
	public float DragSpeed;
	public float ItemHeight;
	public float Yoffset;
	public List<GameObject> Items = new List<GameObject>();
	bool _drag;
	int _itemsInitCount;

	void Start () {
	
	}


	void CloseStarsRequest()
	{
		gameObject.SetActive(false);
	}

	void Update () {

		// Dragging starts only when this object is the picked one while the drag flag is set, and
		// it continues until that flag clears, even if the pointer leaves the object.
		if (Globals.PickedObject != null && Globals.PickedObject.Equals(gameObject) && Globals.MBLdrag)
		{
			_drag = true;
		}
		if (!Globals.MBLdrag)
			_drag = false;
		if (_drag)
		{
			ItemsPivot.transform.Translate(0, Globals.MouseSpeed.y * Time.deltaTime * DragSpeed, 0);
		}
		else
		{
			// When released, the pivot drifts at 100 units per second back toward the range from 0
			// to Items.Count * ItemHeight - 4 * Yoffset; for example, 5 rows of height 2 with
			// Yoffset 1 give an upper bound of 6.
			if (ItemsPivot.transform.position.y < 0)
				ItemsPivot.transform.Translate(0, 100 * Time.deltaTime, 0);
			if (ItemsPivot.transform.position.y > Items.Count * ItemHeight - Yoffset * 4)
				ItemsPivot.transform.Translate(0, -100 * Time.deltaTime, 0);
		}
			
		// A mismatch means rows changed without the counter following, for example after
		// ClickRequestButton.
		if (Items.Count != _itemsInitCount)
			RefreshRequestItems();
	}

	private void RefreshRequestItems()
	{
		_itemsInitCount = Items.Count;
		for(int i = 0; i < Items.Count; i++)
		{
			if (Items[i] == null)
				Items.Remove(Items[i]);
			else
			{
				// Resets the scroll and puts row i at -i * ItemHeight + Yoffset, the same slot
				// AddItem uses for a new row.
				ItemsPivot.transform.position = new Vector3(0, 0, -1);
				Items[i].transform.position = new Vector3(0, -i * ItemHeight + Yoffset, 9.36f);
			}
		}
	}

	public void AddItem(string idRequest, string idTo, string idFrom, string name)
	{
		GameObject item = (GameObject)Instantiate(ItemPrefab,
		                                   	new Vector3(0, -Items.Count * ItemHeight + Yoffset, 9.36f),
		                                   	Quaternion.identity);
		Items.Add(item);
		item.transform.parent = ItemsPivot;
		item.name = idRequest;
		tk2dTextMesh tm1 = item.transform.Find("TextNum").GetComponent<tk2dTextMesh>();
		tm1.text = Items.Count.ToString();
		tm1.Commit();
		tk2dTextMesh tm2 = item.transform.Find("NameText").GetComponent<tk2dTextMesh>();
		tm2.text = name;
		tm2.Commit();
		ButtonScript bs = item.transform.Find("RequestButton").GetComponent<ButtonScript>();
		bs.Target = gameObject;
		bs.SendObject = true;
		bs.Message = "ClickRequestButton";
		tk2dTextMesh tm3 = item.transform.Find("MessageText").GetComponent<tk2dTextMesh>();
		// Uses only the first space-separated word of the name in the message.
		tm3.text = name.Split(' ')[0] + "\n gived you star";
		tm3.Commit();
		Material material = item.transform.Find("Sprite/Quad").GetComponent<Renderer>().material;
		FB.API(Util.GetPictureURL(idFrom, 128, 128), Facebook.HttpMethod.GET, delegate(FBResult pictureResult)
      {
			if (pictureResult.Error != null)
			{
				FbDebug.Error(pictureResult.Error);
			}
			else
				material.mainTexture = pictureResult.Texture;
		});
		// Keeps the counter equal to Items.Count so the next Update does not lay the rows out
		// again.
		_itemsInitCount++;
	}

	public void ClickRequestButton(GameObject obj)
	{
		// The row's GameObject name holds the request id set in AddItem, and that id picks which
		// app request to delete.
		FacebookLogic.Instance.CallFBApprequestsDelete(obj.transform.parent.gameObject.name);
		Destroy(obj.transform.parent.gameObject);
		// The row stays in Items as a destroyed reference, and the lowered counter makes the next
		// Update call RefreshRequestItems.
		_itemsInitCount--;
	}
}
