using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The backpack's item grid: a row for every item of the catalogue with how many the player owns,
/// owned items first. Tapping an owned item asks to use it (SureUsePanel); tapping one not owned
/// offers to buy it (SureBuyPanel).
/// </summary>
public class BackpackComponent : GameBaseComponent
{
	public UIGrid _grid;

	private List<LevelItemComponent> _itemList = new List<LevelItemComponent>();

	public void InitBackpackItem(List<ItemProperty> items)
	{
		Transform prefab = GameObjectUtil.LoadGameObject("Component/LevelItemComponent");
		foreach(ItemProperty item in items){
			LevelItemComponent com = GameObjectUtil.InstantiateObject(prefab).GetComponent<LevelItemComponent>();
			com.transform.parent = _grid.transform;
			com.transform.localScale = Vector3.one;
			com.UpdateComponent(item);
			_itemList.Add(com);
			UIEventListener.Get(com.gameObject).onClick += OnClickEvent;
		}
		ToSortItems();
	}

	public void RefreshAllGameItem()
	{
		foreach(LevelItemComponent com in _itemList){
			com.ItemCount = GameManager.Instance().ItemSystem.GetItemCount(com.itemType);
		}
	}

	public void RefreshGameItem(object itemType)
	{
		ItemType type = (ItemType)((int)itemType);
		foreach(LevelItemComponent com in _itemList){
			if(com.itemType == type){
				com.ItemCount = GameManager.Instance().ItemSystem.GetItemCount(type);
			}
		}
		ToSortItems();
	}

	/// <summary>
	/// Owned items come first, each group in catalogue order.
	/// </summary>
	public void ToSortItems()
	{
		List<LevelItemComponent> sorted = new List<LevelItemComponent>(_itemList.FindAll(c => c.ItemCount > 0));
		sorted.AddRange(_itemList.FindAll(c => c.ItemCount <= 0));
		foreach(LevelItemComponent com in sorted){
			com.transform.SetAsLastSibling();
		}
		_grid.Reposition();
	}

	protected override void EventButtonGroup(GameObject go)
	{
		LevelItemComponent com = go.GetComponent<LevelItemComponent>();
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
		WindowInfo info = new WindowInfo();
		info.parentPanel = UIPanelEnum.BackpackPanel;
		info.itemType = com.itemType;
		if(com.ItemCount > 0){
			PanelController.DisplayPanel(UIPanelEnum.SureUsePanel, info);
		}else{
			info.shopTypeEnum = ShopTypeEnum.Item;
			GameManager.Instance().ItemSystem.BuyItem(info);
		}
	}
}
