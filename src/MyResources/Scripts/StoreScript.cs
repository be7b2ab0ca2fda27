using UnityEngine;

namespace Assets.MyResources.Scripts
{
	/// <summary>
	/// The scene's store; StoreLot is the lot that the pending purchase is for.
	/// </summary>
	public class StoreScript : MonoBehaviour
	{
		public enum StoreLotType { star }

		public StoreLotType StoreLot;

		private static StoreScript _instance;

		/// <summary>
		/// Uses the store in the scene if there is one, otherwise creates one.
		/// </summary>
		public static StoreScript Get()
		{
			if (!_instance)
			{
				_instance = FindObjectOfType(typeof(StoreScript)) as StoreScript;
				if (!_instance)
				{
					var obj = new GameObject("StoreScript");
					_instance = obj.AddComponent(typeof(StoreScript)) as StoreScript;
				}
			}
			return _instance;
		}
	}
}
