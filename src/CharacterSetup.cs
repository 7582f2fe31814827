/*
 * Draws the character sheet with two tabs, attributes and perks, chosen by helpPage. The attribute
 * tab shows the four base stats as pip bars and lets the player spend gold to raise each one by
 * one. The price scales with level, and each stat has a cap that can rise by one. Derived stats
 * read from the player are listed below. The perks tab hands its content to Help.Draw.
 */
using UnityEngine;

public class CharacterSetup {
	/// <summary>
	/// An empty value means the attribute tab and "perks" means the perks help page. Draw assigns
	/// no other value.
	/// </summary>
	private string helpPage = string.Empty;
	public static CharacterSetup Self = new CharacterSetup();

	public void Draw(){
		// An invisible label button over the inactive tab's area switches tabs. The inactive tab's
		// BigTabButton draws the tab but does nothing when clicked.
		if(helpPage == "perks"){
			if(GUI.Button(new Rect(40,55+8,172,37), string.Empty, "label"))
				helpPage = string.Empty;
			
			if(GUI.Button(new Rect(40,55+4,269,46), Localization.GetPhrase("attrib"), "BigTabButton")){
				
			}
			
			
		}
		
		
		if(helpPage != "perks"){
			
			if(GUI.Button(new Rect(40+268,55+8,172,37), string.Empty, "label"))
				helpPage = "perks";
			
			if(GUI.Button(new Rect(40+268-97,55+4,269,46), Localization.GetPhrase("perks"), "BigTabButton")){
				
			}
			
		}
		
		// Help is drawn only when a page is set, which here means only the perks tab.
		if(helpPage != string.Empty){
			Help.Draw(helpPage, 40, 100);
		}
		
		if(helpPage != "perks"){
			
			Drawing.DrawTexture(40,100, GuiInterface.Textures[144]);
			
			GUI.Label(new Rect(350, 80, 443, 50), "<size=12>"+Localization.GetPhrase("lvl").ToUpper()+": "+StartGame.Player1.Lvl+"</size>",  "CreateCharText2");
			GUI.Label(new Rect(40,120, 443, 50), "<size=14>"+Localization.GetPhrase("attrib").ToUpper()+"</size>",  "CreateCharText");
			GUI.DrawTexture(new Rect(40,120+35,443,5), GuiInterface.Textures[5]);
			
			GUI.Label(new Rect(100,120+30,443,50),Localization.GetPhrase("life"),  "CreateCharText2");
			// SpecialText draws the pip bar itself and returns only spaces, so this label shows no
			// digits.
			GUI.Label(new Rect(230,120+30,200,50),SpecialText(StartGame.Player1.Life, 120+30),  "StatLvl");
			// A buy control appears only below the cap. When the gold is short, the price shows in
			// red and no button is drawn.
			if(StartGame.Player1.Life<GetMaxStat()){
				Drawing.DrawTexture(380,120+58,GuiInterface.Textures[62]);
				if(GetUpCost() <= StartGame.Player1.Gold){
					if(GUI.Button(new Rect(373,171,40,40),string.Empty,"CreateCharText")){
						// The cost depends only on Lvl, so every purchase at one level costs the
						// same, and Gold is reduced before the stat rises.
						StartGame.Player1.Gold-=GetUpCost();
						StartGame.Player1.Life++;
					}
					GUI.Label(new Rect(380,168,100,40), GetUpCost().ToString(),  "CreateCharText");
				}else{
					GUI.Label(new Rect(380,168,100,40), "<color=red>"+GetUpCost().ToString()+"</color>",  "CreateCharText");
				}
			}
			GUI.Label(new Rect(100,190,443,50),Localization.GetPhrase("end"),  "CreateCharText2");
			GUI.Label(new Rect(230,190,200,50),SpecialText(StartGame.Player1.Endurance, 190),  "StatLvl");
			if(StartGame.Player1.Endurance<GetMaxStat()){
				Drawing.DrawTexture(380,218,GuiInterface.Textures[62]);
				if(GetUpCost() <= StartGame.Player1.Gold){
					if(GUI.Button(new Rect(373,211,40,40),string.Empty,"CreateCharText")){
						StartGame.Player1.Gold-=GetUpCost();
						StartGame.Player1.Endurance++;
					}
					GUI.Label(new Rect(380,208,100,40), GetUpCost().ToString(),  "CreateCharText");
				}else{
					GUI.Label(new Rect(380,208,100,40), "<color=red>"+GetUpCost().ToString()+"</color>",  "CreateCharText");
				}
			}
			GUI.Label(new Rect(100,230,443,50),Localization.GetPhrase("str"),  "CreateCharText2");
			GUI.Label(new Rect(230,230,200,50),SpecialText(StartGame.Player1.Strength, 230),  "StatLvl");
			if(StartGame.Player1.Strength<GetMaxStat()){
				Drawing.DrawTexture(380,258,GuiInterface.Textures[62]);
				if(GetUpCost() <= StartGame.Player1.Gold){
					if(GUI.Button(new Rect(373,251,40,40),string.Empty,"CreateCharText")){
						StartGame.Player1.Gold-=GetUpCost();
						StartGame.Player1.Strength++;
					}
					GUI.Label(new Rect(380,248,100,40), GetUpCost().ToString(),  "CreateCharText");
				}else{
					GUI.Label(new Rect(380,248,100,40), "<color=red>"+GetUpCost().ToString()+"</color>",  "CreateCharText");
				}
			}
			GUI.Label(new Rect(100,270,443,50),Localization.GetPhrase("speed"),  "CreateCharText2");
			GUI.Label(new Rect(230,270,200,50),SpecialText(StartGame.Player1.Speed, 270),  "StatLvl");
			if(StartGame.Player1.Speed<GetMaxStat()){
				Drawing.DrawTexture(380,298,GuiInterface.Textures[62]);
				if(GetUpCost() <= StartGame.Player1.Gold){
					if(GUI.Button(new Rect(373,291,40,40),string.Empty,"CreateCharText")){
						StartGame.Player1.Gold-=GetUpCost();
						StartGame.Player1.Speed++;
					}
					GUI.Label(new Rect(380,288,100,40), GetUpCost().ToString(),  "CreateCharText");
					
				}else{
					GUI.Label(new Rect(380,288,100,40), "<color=red>"+GetUpCost().ToString()+"</color>",  "CreateCharText");
				}
			}
			GUI.DrawTexture(new Rect(40,355,443,5), GuiInterface.Textures[5]);
			GUI.Label(new Rect(100,350,443,50),Localization.GetPhrase("healthpoints"),  "CreateCharText2");
			GUI.Label(new Rect(350,350,50,50),StartGame.Player1.MaxHP.ToString(),  "CreateCharText3");
			
			GUI.Label(new Rect(100,390,443,50),Localization.GetPhrase("staminapoints"),  "CreateCharText2");
			GUI.Label(new Rect(350,390,50,50),StartGame.Player1.MaxSP.ToString(),  "CreateCharText3");
			
			GUI.Label(new Rect(100,430,443,50),Localization.GetPhrase("movspeed"),  "CreateCharText2");
			GUI.Label(new Rect(350,430,50,50),StartGame.Player1.MoveSpeed.ToString("0.##"),  "CreateCharText3");
			
			GUI.Label(new Rect(100,470,443,50),Localization.GetPhrase("attack"),  "CreateCharText2");
			GUI.Label(new Rect(350,470,50,50),StartGame.Player1.Attack.ToString(),  "CreateCharText3");
			
			GUI.Label(new Rect(100,510,443,50),Localization.GetPhrase("dmg"),  "CreateCharText2");
			GUI.Label(new Rect(350,510,50,50),StartGame.Player1.DamageToString(),  "CreateCharText3");
			
			GUI.Label(new Rect(100,550,443,50),Localization.GetPhrase("atkspeed"),  "CreateCharText2");
			GUI.Label(new Rect(350,550,50,50),StartGame.Player1.AttackSpeed.ToString("0.##"),  "CreateCharText3");
			
			GUI.Label(new Rect(100,590,443,50),Localization.GetPhrase("defence"),  "CreateCharText2");
			GUI.Label(new Rect(350,590,50,50),StartGame.Player1.GetAverageDefence().ToString(),  "CreateCharText3");

		}
		
		// The active tab is drawn after the content so it sits on top. Its button result is
		// ignored, making it purely visual.
		if(helpPage != "perks"){
			GUI.Button(new Rect(40,55,269,46), Localization.GetPhrase("attrib"), "BigTabButtonActive");
			GUI.DrawTexture(new Rect(40+268,55+8,172,37), GuiInterface.Textures[141]);
		}
		if(helpPage == "perks"){
			GUI.Button(new Rect(40+268-97,55,269,46),  Localization.GetPhrase("perks"), "BigTabButtonActive");
			// The negative texture-coordinate width mirrors the inactive-tab texture horizontally
			// for the left-hand position.
			GUI.DrawTextureWithTexCoords(new Rect(40,55+8,172,37), GuiInterface.Textures[141], new Rect(0, 0,-1, 1));
		}

	}
	/// <summary>
	/// Returns 500·1.1^Lvl truncated to int: level 0 costs 500 and level 5 costs about 805.
	/// </summary>
	private int GetUpCost(){
		return (int)(500*Mathf.Pow(1.1f, StartGame.Player1.Lvl));
	}
	/// <summary>
	/// The cap is 10, raised to 11 once portal 3 is found or Portals.Lvl is above zero.
	/// </summary>
	private int GetMaxStat(){
		return 10+((Portals.FoundPortals[3] || Portals.Lvl>0)? 1 : 0);
	}
	/// <summary>
	/// Draws gray end markers at x=237 and x=241+11·cap, then one pip per point in 11-pixel steps,
	/// and returns as many spaces as the cap. For example, 4 points under a cap of 10 put pips at
	/// 241, 252, 263 and 274 and the right marker at 351. GUI.color goes back to white before the
	/// pips are drawn.
	/// </summary>
	private string SpecialText(int number, int y){
		string countStars = string.Empty;

		GUI.color = Color.gray;
		GUI.DrawTexture(new Rect(237,y+31,3,17),GuiInterface.Textures[180]);
		GUI.DrawTexture(new Rect(241+11*GetMaxStat(),y+31,3,17),GuiInterface.Textures[180]);
		GUI.color = Color.white;

		for(int i=0;i<GetMaxStat();i++){
			if(number > i){
				Drawing.DrawTexture(241+11*i,y+31,GuiInterface.Textures[180]);
			}
			countStars+=" ";
		}
	
		return countStars;
		
	}
	

}
