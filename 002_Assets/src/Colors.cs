using UnityEngine;

public class Colors : MonoBehaviour
{
	/// <summary>
	/// Colours in 0..1; division by 255f keeps float maths, since 246/255 in ints would be 0.
	/// </summary>
	public static readonly Color UiGreen = new Color(246/255f, 1, 166/255f);
	
	//READING ISSUE - LOOTED RESOURCES BY ATTACKER
	public static readonly Color DefenderLoot = new Color(255/255f, 153/255f, 153/255f, 1);

	//READING ISSUE - LOOTED RESOURCES BY DEFENDER
	public static readonly Color AttackerLoot = new Color(255/255f, 255/255f, 255/255f, 1);

	//ATTACK REPORT OIL COLOR
	public static readonly Color AttackReportOil = new Color(255/255f, 255/255f, 255/255f, 1);

	//MONEY GREEN - Top ui money indicator
	public static readonly Color MoneyGreen = new Color(0.964f, 1, 0.65f);
	
	//GOLD YELLOW - Top ui gold caption
	public static readonly Color GoldYellow = new Color(0.996f, 0.886f, 0.647f);

	//ERROR RED - Error red top right error at the top right
	public static readonly Color ErrorRed = new Color(1, 0.545f, 0.545f);

	public static readonly Color SocialUiGreen = new Color(0.73f, 0.83f, 0.14f);
	
	public static readonly Color TroopMoneyColor = new Color(255/255f, 255/255f, 255/255f, 1);

	public static readonly Color TroopLineRenderer = new Color(0.45f, 1, 0.38f, 1);

    //IN CONTROLLER   
    public static readonly Color TroopLineRendererRed = new Color(255 / 255f, 0, 0, 1);

	public static readonly Color UpgradeButtonPriceColor = new Color(0.86f, 0.93f, 0.43f, 1);

	//IN DESIGNER
	public static readonly Color RemoveObstacleGoldPriceColor = new Color(1, 0.8f, 0.15f, 1);
	
	public static readonly Color GridColorGreen = new Color(.2f, .6f, .2f, .7f);
	public static readonly Color GridColorGreenEmission = new Color(.1f, 1, .1f);
	
	public static readonly Color GridColorRed = new Color(1, .1f, .1f, .7f);
	public static readonly Color GridColorRedEmission = new Color(.6f ,.2f , .2f);

	/// <summary>
	/// Instance copies show the static colours in the Inspector; UpdateSamples refreshes them from
	/// the statics.
	/// </summary>
	public Color UiGreenX = UiGreen;
	//READING ISSUE - LOOTED RESOURCES BY ATTACKER
	public Color DefenderLootX = DefenderLoot;
	//READING ISSUE - LOOTED RESOURCES BY DEFENDER
	public Color AttackerLootX = AttackerLoot;
	//ATTACK REPORT OIL COLOR
	public Color AttackReportOilX = AttackReportOil;
	//MONEY GREEN - Top ui money indicator
	public Color MoneyGreenX = MoneyGreen;
	//GOLD YELLOW - Top ui gold caption
	public Color GoldYellowX = GoldYellow;
	//ERROR RED - Error red top right error at the top right
	public Color ErrorRedX = ErrorRed;
	public Color SocialUiGreenX = SocialUiGreen;
	public Color TroopMoneyColorX = TroopMoneyColor;
	public Color TroopLineRendererX = TroopLineRenderer;
	public Color UpgradeButtonPriceColorX = UpgradeButtonPriceColor;
	//IN DESIGNER
	public Color ObstacleRemoveButtonPriceColorX = RemoveObstacleGoldPriceColor;
	
	/// <summary>
	/// Copies every static colour into its Inspector field; add new pairs here too so they stay in
	/// step.
	/// </summary>
	public void UpdateSamples() {
		UiGreenX = UiGreen;
		//READING ISSUE - LOOTED RESOURCES BY ATTACKER
		DefenderLootX = DefenderLoot;
		//READING ISSUE - LOOTED RESOURCES BY DEFENDER
		AttackerLootX = AttackerLoot;
		AttackReportOilX = AttackReportOil;
		//MONEY GREEN - Top ui money indicator
		MoneyGreenX = MoneyGreen;
		//GOLD YELLOW - Top ui gold caption
		GoldYellowX = GoldYellow;
		//ERROR RED - Error red top right error at the top right
		ErrorRedX = ErrorRed;
		SocialUiGreenX = SocialUiGreen;
		TroopMoneyColorX = TroopMoneyColor;
		TroopLineRendererX = TroopLineRenderer;
		UpgradeButtonPriceColorX = UpgradeButtonPriceColor;
		//IN DESIGNER
		ObstacleRemoveButtonPriceColorX = RemoveObstacleGoldPriceColor;
	}
}
