/// <summary>
/// Panels by name: each name is its class and its prefab under Resources/Panels. BasePanel (0) means no panel.
/// </summary>
public enum UIPanelEnum
{
	BasePanel,
	LoginPanel,
	MapPanel,
	LevelInfoPanel,
	MenuPanel,
	ShopPanel,
	BackpackPanel,
	BuyAreaPanel,
	TipsforBuyCoinPanel,
	AskRequestPanel,
	CustomerServicePanel,
	DataRemindPanel,
	GiftPanel,
	SureBuyPanel,
	SureUsePanel,
	LoseTipsPanel,
	WinTipsPanel,
	MessagePanel,
	SureLeavePanel,
	UpdateVersionPanel,
	DailyLandingPanel,
	RemoveAdsPanel,
	FailureReasonPanel,
	AddLifeForeverPanel,
	ClearancePanel
}
