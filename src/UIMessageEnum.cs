/// <summary>
/// Messages to the open panels; NotifyUtil calls the panel method of the same name.
/// </summary>
public enum UIMessageEnum
{
	OnButtonEnable,
	OnUnShowMapButtons,
	OnUpdateCoinLabel,
	OnSetLoadingEffect,
	OnCancelDataCombin,
	OnUpdateLivesLabel,
	OnRefeshAfterFB,
	OnPrinBloodDecreaseDir,
	OnWitchBloodDecreaseDir,
	OnCloseShopPanel,
	OnPlayHeart,
	OnBackpackGameItem,
	OnRefreshGameItem,
	OnRefreshDestroyerItem,
	OnOpenLeavePanel,
	OnEscapeToMap,
	OnDailyPanelCanOpen,
	OnOpenLockCloud,
	OnLastInfoUpdated,
	OnUserLogined,
	OnUpdateTimeToResumeLabel,
	OnBuySuccessInShop,
	OnLevelPackageToLevel,
	OnLevelPackageFailed,
	OnLevelLeaderboardShow,
	OnLeaderboardFailed,
	OnLevelPackageToMap,
	OnClosedGiftPic,
	OnGetFriendsProgress,
	OnDailyGiftReceiveSuc,
	OnDayRewardFailed,
	OnRefreshAreaKey
}
