/*
 * Draws the fight HUD with Unity's immediate-mode GUI: health and energy bars for both fighters, a
 * row of cards for the player's known actions, and a row of movement cards. Start caches both
 * fighters and builds name-keyed dictionaries of actions, moves and icons, and DrawMenu relies on
 * these fields. ShowMenu registers DrawMenu as a GUIController block, and that block draws the HUD
 * until HideMenu closes it. DrawMenu switches GUI.matrix between scaled and original matrices, so
 * a layout measured in default-resolution units stretches to the real screen. It restores the
 * original matrix before returning.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FightingGUI : MonoBehaviour {
    
    /// <summary>
    /// Textures are assigned in the Inspector. Their pixel sizes are read on every draw, and most
    /// are drawn at half their native size.
    /// </summary>
    public Texture2D powerBarsBackground, healthPlayer, healthOpponent, energyPlayer, energyOpponent, 
    attack_Far_Large, attack_Far_Small, attack_Near_Large, attack_Near_Small, attack_effect_block, attack_speed, attack_damage, attack_cost,
    power_Bar_Health, power_Bar_Energy;

    public Texture2D attack_Background_Large, attack_Background_Small, move_Back, move_Close, dont_Move, quick_Attack, heavy_Attack, range_Attack, charge_Attack, taunt_Attack, block_Attack, rest_Attack;    

    private Texture2D hoverTexture;
    private GUIStyle bigStyle, smallStyle, textStyle;
    /// <summary>
    /// Holds the player's known actions keyed by name. Every Name must also be a key in
    /// actionIcons, or the icon lookup in DrawMenu throws KeyNotFoundException.
    /// </summary>
    private Dictionary<string, FightingActionData> playerActions;
    private Dictionary<string, Texture2D> actionIcons;
    /// <summary>
    /// Holds the movements offered to the player, keyed by name. DrawMenu enumerates them to build
    /// the movement row.
    /// </summary>
    private Dictionary<string, Move> playerMoves;
    private Dictionary<string, Texture2D> moveIcons;
    
    private AbsCharacter player, opponent;
    /// <summary>
    /// Holds the x position, inside the current layout area, of the card being drawn. It is reset
    /// before each row and advanced by half the small background width per action, so overlays line
    /// up with the layout button slots.
    /// </summary>
    private float offsetX;
    /// <summary>
    /// Holds GUI.color as captured in Start. It is reassigned before each usable card, to undo the
    /// invisible color set for an earlier card.
    /// </summary>
    private Color tmpColor;

    /////////////
    // General //
    /////////////
	private float guiRatio;	
	/// <summary>
	/// Holds the GUI matrix from Start. It is put back after scaled drawing, so later GUI code is
	/// not left with a scaled matrix.
	/// </summary>
	private Matrix4x4 orgGuiMatrix;

	/// <summary>
	/// Reference resolution the layout is measured in. With a 1920-pixel-wide screen and a default
	/// width of 1280, the scale is 1920 / 1280 = 1.5.
	/// </summary>
	private float defaultWidth ; 
	private float defaultHeight ;

	/// <summary>
	/// Handle to the registered GUI block, or null when the HUD is not registered. ShowMenu and
	/// HideMenu test it so the block is added only once.
	/// </summary>
	protected GUIController.GUIBlock menuBlock;
	
	/// <summary>
	/// Each Add below throws ArgumentException on a duplicate key, so every move and action name
	/// taken from Constants must be distinct.
	/// </summary>
	void Start() {
		orgGuiMatrix = GUI.matrix;
		defaultWidth = Constants.DefaultResolution.width;
		defaultHeight = Constants.DefaultResolution.height;
		// defaultWidth is a float, so this is float division rather than integer division.
		guiRatio = Screen.width / defaultWidth;		
		tmpColor = GUI.color;
		player = (AbsCharacter)FightingController.Instance.getPlayer().GetComponent(Constants.Names.AbsCharacter);
		opponent = (AbsCharacter)FightingController.Instance.getOpponent().GetComponent(Constants.Names.AbsCharacter);
		playerActions = player.getKnownActions();

		playerMoves = new Dictionary<string,Move>();
		playerMoves.Add(Constants.Movements.MoveAway.Name, Constants.Movements.MoveAway);
		playerMoves.Add(Constants.Movements.Pass.Name, Constants.Movements.Pass);
		playerMoves.Add(Constants.Movements.MoveClose.Name, Constants.Movements.MoveClose);

		moveIcons = new Dictionary<string,Texture2D>();
		moveIcons.Add(Constants.Movements.MoveAway.Name, move_Back);
		moveIcons.Add(Constants.Movements.Pass.Name, dont_Move);
		moveIcons.Add(Constants.Movements.MoveClose.Name, move_Close);		

		actionIcons = new Dictionary<string,Texture2D>();
		actionIcons.Add(Constants.Actions.Quick.Name, quick_Attack);
		actionIcons.Add(Constants.Actions.Heavy.Name, heavy_Attack);		
		actionIcons.Add(Constants.Actions.Throw.Name, range_Attack);
		actionIcons.Add(Constants.Actions.Charge.Name, charge_Attack);
		actionIcons.Add(Constants.Actions.Taunt.Name, taunt_Attack);
		actionIcons.Add(Constants.Actions.Block.Name, block_Attack);
		actionIcons.Add(Constants.Actions.Rest.Name, rest_Attack);

		// new GUIStyle() starts with no background. Giving the styles the card textures makes each
		// layout button draw as a bare card. textStyle is shared by every label, so any temporary
		// change to it must be undone.
		bigStyle = new GUIStyle();
		smallStyle = new GUIStyle();
		textStyle = new GUIStyle();	

		bigStyle.normal.background = attack_Background_Large;
		smallStyle.normal.background = attack_Background_Small;
		textStyle.normal.textColor = Color.white;
		textStyle.fontSize = 18;
		textStyle.fontStyle = FontStyle.Bold;
	}

    /// <summary>
    /// Registers DrawMenu as a non-exclusive block at depth 20. A second call while the block is
    /// registered does nothing.
    /// </summary>
    public void ShowMenu() {
        if (menuBlock == null) {
            menuBlock = GUIController.get.ShowBlock(DrawMenu, /* exclusive */ false, 0);
            menuBlock.depth = 20;
        }
    }

    /// <summary>
    /// Closes the block only while GUIController.exist is true. If it is false, menuBlock keeps its
    /// value, and ShowMenu will not register again.
    /// </summary>
    public void HideMenu() {
        if (menuBlock != null && GUIController.exist) {
            GUIController.get.CloseBlock(menuBlock, /* animationTime */ 0);
            menuBlock = null;
        }
    }

	/// <summary>
	/// Callback that GUIController invokes for the block. It lays out three regions: the top bar
	/// strip, the action row, and the movement row above the action row.
	/// </summary>
	protected void DrawMenu(GUIController.GUIBlock block) {
		// Once the current opponent is dead, the opponent is fetched again from
		// FightingController, so the bars and name follow whichever opponent the controller now
		// returns.
		if(opponent.dead()) {
			opponent = (AbsCharacter)FightingController.Instance.getOpponent().GetComponent(Constants.Names.AbsCharacter);
		}

		// Recomputes the ratio when the screen width changes, such as on a resize. The right-bar
		// and action-row matrices depend on it.
		if(guiRatio != Screen.width / defaultWidth) {
			guiRatio = Screen.width / defaultWidth;
		}
		////////////////////
		// POWERBAR LEFT //
		////////////////////

		GUILayout.BeginArea(new Rect(0, 0, Screen.width, powerBarsBackground.height));			

		// These labels are drawn before any scaling matrix is set. Their positions are raw screen
		// pixels, taken as fractions of the screen width.
		GUI.Label(new Rect(Screen.width / 4.4f, 10, 30, 10), Constants.PlayerNames.Player, textStyle);
		GUI.Label(new Rect(Screen.width / 1.4f, 10, 30, 10), opponent.getName(), textStyle);

		GUI.DrawTexture(new Rect(0, 0, Screen.width, powerBarsBackground.height), powerBarsBackground);
		// Scaling with no translation: x scales by the width ratio and y by the height ratio, so
		// the player's bars are measured in default-resolution units anchored at the top-left
		// corner.
		GUI.matrix = Matrix4x4.TRS(new Vector3(0f, 0f, 0f),
		                           Quaternion.identity,
		                           new Vector3(Screen.width / defaultWidth, Screen.height / defaultHeight, 1.0f));

		// Fill width is Clamp01(life / maxLife) times (background width / 2.3). Example: with life
		// 30 of 120 and a background 1000 wide, 0.25 × 434.8 ≈ 108.7. The clamp keeps out-of-range
		// values from overdrawing or inverting the bar.
		GUI.DrawTexture(new Rect(powerBarsBackground.width / 10, powerBarsBackground.height / 2.9f, Mathf.Clamp01(player.getLife() / player.getMaxLife()) * (powerBarsBackground.width / 2.3f), healthPlayer.height / 2), healthPlayer);
		GUI.Label(new Rect(powerBarsBackground.width / 3.5f, powerBarsBackground.height / 3.2f, 30, healthPlayer.height / 2), player.getLife().ToString() + "/" + player.getMaxLife(), textStyle);
		GUI.DrawTexture(new Rect(powerBarsBackground.width / 10, powerBarsBackground.height / 1.8f, Mathf.Clamp01(player.getEnergy() / player.getMaxEnergy()) * (powerBarsBackground.width / 2.3f), energyPlayer.height / 2), energyPlayer);
		GUI.Label(new Rect(powerBarsBackground.width / 3.5f, powerBarsBackground.height / 1.9f, 30, energyPlayer.height / 2), player.getEnergy().ToString() + "/" + player.getMaxEnergy(), textStyle);

		//////////////////////
		// POWERBAR RIGHT //
		//////////////////////

		GUI.matrix = Matrix4x4.TRS(new Vector3(Screen.width - Screen.width*guiRatio,0f,0f), Quaternion.identity,new Vector3(Screen.width/defaultWidth, Screen.height/defaultHeight,1.0f));
		// The opponent bars grow leftward from a fixed right edge at Screen.width − 100, because x
		// is that edge minus the fill width. The matrix translation of W − W·r maps a scaled x of
		// W − k to the screen x W − k·r. Example: with W = 1920 and r = 1.5, the edge lands at
		// 1920 − 150 = 1770.
		GUI.DrawTexture(new Rect(Screen.width - 100 - Mathf.Clamp01(opponent.getLife() / opponent.getMaxLife()) * (powerBarsBackground.width / 2.3f), powerBarsBackground.height / 2.9f, 
		                         Mathf.Clamp01(opponent.getLife() / opponent.getMaxLife()) * (powerBarsBackground.width / 2.3f), healthOpponent.height / 2), healthOpponent);
		GUI.Label(new Rect(Screen.width - powerBarsBackground.width / 3, powerBarsBackground.height / 3.2f, 30, healthOpponent.height / 2), opponent.getLife().ToString() + "/" + opponent.getMaxLife(), textStyle);
		GUI.DrawTexture(new Rect(Screen.width - 100 - Mathf.Clamp01(opponent.getEnergy() / opponent.getMaxEnergy()) * (powerBarsBackground.width / 2.3f), powerBarsBackground.height / 1.8f, 
		                         Mathf.Clamp01(opponent.getEnergy() / opponent.getMaxEnergy()) * (powerBarsBackground.width / 2.3f), energyOpponent.height / 2), energyOpponent);
		GUI.Label(new Rect(Screen.width - powerBarsBackground.width / 3, powerBarsBackground.height / 1.9f, 30, energyOpponent.height / 2), opponent.getEnergy().ToString() + "/" + opponent.getMaxEnergy(), textStyle);
		// The centre bars below are drawn with the original, unscaled matrix.
		GUI.matrix = orgGuiMatrix;

		//////////////////////
		// BAR IN THE CENTER //
		//////////////////////

		GUI.DrawTexture(new Rect(Screen.width / 2 - power_Bar_Health.width / 4 , powerBarsBackground.height / 4, power_Bar_Health.width / 2, power_Bar_Health.height / 2), power_Bar_Health);
		// Like the health bar above it, this bar is drawn at half its texture size and centred:
		// its x is W/2 − w/4 and its width is w/2.
		GUI.DrawTexture(new Rect(Screen.width / 2 - power_Bar_Energy.width / 4 , powerBarsBackground.height / 2, power_Bar_Energy.width / 2, power_Bar_Energy.height / 2), power_Bar_Energy);


		// Ends the top area begun for the bar strip.
		GUILayout.EndArea();

		////////////
		// ATTACK //
		////////////
		GUI.matrix = Matrix4x4.TRS(new Vector3((Screen.width - Screen.width*guiRatio) / 2f,0f,0f), Quaternion.identity,new Vector3(Screen.width/defaultWidth, Screen.height/defaultHeight,1.0f));
		// The matrix just set translates by (W − W·r)/2, so a point scaled from W/2 lands back on
		// W/2. A row centred on Screen.width / 2 therefore stays centred on screen.
		offsetX = 0;		
		// Texture widths and Count are ints, so this is integer arithmetic. The area is Count
		// half-width cards wide and starts half that width left of centre. Example: with 7 actions
		// on a 200-wide card, the area is 700 wide and starts at W/2 − 350. The area sits at the
		// bottom, with the height of half a card plus half an effect strip.
		GUILayout.BeginArea(new Rect(Screen.width / 2 - attack_Background_Small.width * playerActions.Count / 4,
                                 Screen.height - (attack_Background_Small.height / 2 + attack_effect_block.height / 2), attack_Background_Small.width * playerActions.Count / 2 , 
                                 attack_Background_Small.height / 2 + attack_effect_block.height / 2));
		// Each GUILayout.Button takes the next horizontal slot. The GUI.DrawTexture overlays use
		// absolute rects inside the area and are lined up through offsetX.
		GUILayout.BeginHorizontal();

		foreach(FightingActionData fad in playerActions.Values) {
			// An action is usable when energy ≥ −Cost and its range rule holds. A null MustBeClose
			// means any distance; otherwise it must equal the closeness check. Example: with Cost
			// −20 and energy 15, the test 15 ≥ 20 fails and the card is hidden.
			if(player.getEnergy() >= (fad.Cost * -1) && (player.isCloseToOtherPlayer() == (fad.MustBeClose) || fad.MustBeClose == null)) {
				GUI.color = tmpColor;
				// A Throw card is also hidden when the player has no axes left.
				if(fad.Name.Equals(Constants.Actions.Throw.Name) && player.getNumberOfAxes() <= 0) {
					GUI.color = Constants.GuiColors.Invisible;
				}
			} else {
				// Unusable cards are still laid out, only drawn with
				// Constants.GuiColors.Invisible, so the cards after them keep their positions.
				GUI.color = Constants.GuiColors.Invisible;
			}
			GUILayout.Button(smallStyle.normal.background, smallStyle, GUILayout.Width(attack_Background_Small.width / 2), GUILayout.Height(attack_Background_Small.height/2));
			// Adds a near overlay for close-only actions and a far overlay for ranged-only
			// actions. An action with a null MustBeClose gets neither.
			if(fad.MustBeClose == true) {
				GUI.DrawTexture(new Rect(offsetX, 0, attack_Background_Small.width / 2, attack_Background_Small.height / 2), attack_Near_Small);
			}
			if(fad.MustBeClose == false) {
				GUI.DrawTexture(new Rect(offsetX,0,attack_Background_Small.width / 2, attack_Background_Small.height/2), attack_Far_Small);
			} 
			
			GUI.DrawTexture(new Rect(offsetX, -4, actionIcons[fad.Name].width / 2.8f, actionIcons[fad.Name].height / 2.8f), actionIcons[fad.Name]);
			if(fad.Name.Equals(Constants.Actions.Throw.Name)) {
				// Shrinks the shared textStyle to 15 for the axe count, then sets it back to 18 so
				// later labels keep their size.
				textStyle.fontSize = 15;
				GUI.Label(new Rect(offsetX + attack_Background_Small.width / 2.45f, 6, 0, 0), player.getNumberOfAxes().ToString(), textStyle);
				textStyle.fontSize = 18;
			}
			GUI.DrawTexture(new Rect(offsetX + attack_Background_Small.width / 3.5f, attack_Background_Small.height / 5, attack_speed.width / 2, attack_speed.height / 2), attack_speed);
			// Shows the magnitude of Init next to the speed icon.
			GUI.Label(new Rect(offsetX + attack_Background_Small.width / 2.8f, attack_Background_Small.height / 5, attack_speed.width / 2, attack_speed.height / 2), Mathf.Abs(fad.Init).ToString(), textStyle);
			GUI.DrawTexture(new Rect(offsetX, attack_Background_Small.height / 2, attack_effect_block.width / 2, attack_effect_block.height / 2), attack_effect_block);				
			GUI.DrawTexture(new Rect(offsetX + attack_cost.width / 2, attack_Background_Small.height / 2, attack_cost.width / 2, attack_cost.height / 2), attack_cost);
			// Cost is shown as a magnitude. Rest gets a "+" prefix here, and the damage label
			// shows "+" and its Life value instead of damage.
			GUI.Label(new Rect(offsetX + attack_cost.width / 2 + attack_cost.width / 2, attack_Background_Small.height / 1.93f, attack_cost.width / 2, attack_cost.height / 2), (fad.Name.Equals(Constants.Actions.Rest.Name) ? "+" : string.Empty) + Mathf.Abs(fad.Cost).ToString(), textStyle);
			GUI.DrawTexture(new Rect(offsetX + attack_Background_Small.width /3.7f, attack_Background_Small.height / 2, attack_damage.width / 2, attack_damage.height / 2), attack_damage);
			GUI.Label(new Rect(offsetX + attack_Background_Small.width / 3.7f + attack_damage.width / 2, attack_Background_Small.height / 1.93f, attack_damage.width / 2, attack_damage.height / 2), fad.Name.Equals(Constants.Actions.Rest.Name) ? "+" + fad.Life.ToString() : Mathf.Abs(fad.Damage).ToString(), textStyle);		
			// Moves offsetX one card width right, matching the slot of the next layout button.
			offsetX += attack_Background_Small.width / 2;
		}
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		
		///////////////
		// MOVEMENTS //
		///////////////

		offsetX = 0;		
		// The movement row is two large half-size cards plus one small one, (small + 2·large) / 2
		// wide, and centred like the action row. Its top sits half a small card height plus 10
		// above the top of the action row.
		GUILayout.BeginArea(new Rect(Screen.width / 2 - (attack_Background_Small.width  + 2 *attack_Background_Large.width) / 4,
		                             Screen.height - (attack_Background_Small.height  + attack_effect_block.height / 2) - 10,
		                             (attack_Background_Small.width  + 2 * attack_Background_Large.width) / 2,
		                             attack_Background_Large.height / 2));
		GUILayout.BeginHorizontal();
		foreach(Move m in playerMoves.Values) {
			// Movements check energy only; there is no range rule here.
			if(player.getEnergy() >= (m.Cost * -1)) {
				GUI.color = tmpColor;				
			} else {
				GUI.color = Constants.GuiColors.Invisible;				
			}
			// A move with a non-zero cost gets a large card, and a zero-cost move gets a small
			// card.
			if(m.Cost != 0) {
				GUILayout.Button(bigStyle.normal.background, bigStyle, GUILayout.Width(attack_Background_Large.width / 2), GUILayout.Height(attack_Background_Large.height/2));
				// The overlays use fixed x positions rather than offsetX. MoveAway is drawn at 0.
				// Other moves with a cost are drawn at (large + small) / 2, past one large card
				// and one small card, so the row assumes the zero-cost move sits between them.
				if(m.Name.Equals(Constants.Movements.MoveAway.Name)) {
					GUI.DrawTexture(new Rect(0,0,attack_Background_Large.width / 2, attack_Background_Large.height / 2), attack_Far_Large);
					GUI.DrawTexture(new Rect(20, -5, moveIcons[m.Name].width / 2.5f, moveIcons[m.Name].height / 2.5f), moveIcons[m.Name]);				
				} else {					
					GUI.DrawTexture(new Rect((attack_Background_Large.width + attack_Background_Small.width) / 2, 0, attack_Background_Large.width / 2, attack_Background_Large.height / 2), attack_Near_Large);
					GUI.DrawTexture(new Rect((attack_Background_Large.width + attack_Background_Small.width) / 2 + 20, -5, moveIcons[m.Name].width / 2.5f, moveIcons[m.Name].height / 2.5f), moveIcons[m.Name]);				
				}						
			} else {
				GUILayout.Button(smallStyle.normal.background, smallStyle, GUILayout.Width(attack_Background_Small.width / 2), GUILayout.Height(attack_Background_Small.height/2));
				// The zero-cost icon goes at large.width / 2, right after the first large card.
				GUI.DrawTexture(new Rect(attack_Background_Large.width / 2, -5, moveIcons[m.Name].width / 2.5f, moveIcons[m.Name].height / 2.5f), moveIcons[m.Name]);
			}
		}		
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		// Restores the original matrix so other GUI drawing is not scaled.
		GUI.matrix = orgGuiMatrix;
	}
}

/// <summary>
/// Immutable pair of a name and a cost. The HUD compares −Cost with energy and checks whether Cost
/// is zero to pick the card size.
/// </summary>
public class Move {

	private string _name;
	private float _cost;

	public Move(string name, float cost) {
		_name = name;
		_cost = cost;
	}

	public string Name {
		get { return _name; }
	}

	public float Cost {
		get { return _cost; }
	}
}
