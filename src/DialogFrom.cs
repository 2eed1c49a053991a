/// <summary>
/// Enum of seventeen dialog origin values, numbered from zero in declared order.
/// </summary>
public enum DialogFrom 
{
	GamePage,
	GamePage_Challenge,
	Promotion7,
	Promotion52,
	Promotion7Buy,
	Promotion52Buy,
	NoCoins,
	NoCoins_Challenge,
	Home,
	NoAdsSell,
	NoAdsLoop,
	PromotionLoop,
	PromotionLoopShop,
	No_coin_promotion,
	No_coin_promotionShop,
	No_coin_Challenge_promotion,
	No_coin_Challenge_promotionShop,
}
