/*
 * Keeps the stats HUD in step with two InfoController variables: the score label, and a clipped
 * bar showing gathered hammers out of 9. Start finds scene objects by name and draws both values
 * without animation. While the component is enabled, change subscriptions redraw them, and a
 * hammer change also plays the pickup animation. During that animation Update brightens the lens
 * flare as the light object nears the item, until the rotation tween's finish handler stops it.
 */
using UnityEngine;

public class StatsPanelController : MonoBehaviour
{
	private UILabel labelScore;
	private TweenPosition itemLightPositionTween;
	private GameObject itemLight;
	private GameObject item;
	private LensFlare itemLensFlare;
	private TweenRotation itemRotationTween;
	private bool animatingItem = false, animatingCoin = false;
	/// <summary>
	/// Clip height of the bar for an empty count and for a full count.
	/// </summary>
	Vector2 powersRange = new Vector2 (1.0f, 210.0f);
	
	UIPanel powersBarPanel;

	void Start()
	{
		powersBarPanel = GameObject.Find ("PowersBarPanel").GetComponent < UIPanel >();

		labelScore = GameObject.Find ("ScoreLabel").GetComponent < UILabel >();
		labelScore.pivot = UIWidget.Pivot.Center;
		labelScore.lineWidth = 83;
		labelScore.maxLineCount = 1;
		labelScore.transform.localPosition = new Vector3(  39, labelScore.transform.localPosition.y, labelScore.transform.localPosition.z );

		itemLight			= GameObject.Find ("ItemIconLight");
		itemLightPositionTween	= itemLight.GetComponent < TweenPosition > ();
		item				= GameObject.Find ("StatsThorsHammer_model");
		itemLensFlare			= item.GetComponent < LensFlare > ();
		itemLensFlare.enabled	= false;
		itemRotationTween		= item.GetComponent < TweenRotation > ();
		// Ends the per-frame flare update in Update and rewinds the rotation tween so the next
		// pickup starts from the beginning.
		itemRotationTween.onFinished = delegate ( UITweener tween ){
			animatingItem = false;
			itemRotationTween.Reset();
			itemRotationTween.enabled = false;
		};
		
		SetValuesForHammerAndPoints();

	}
	
	public void SetValuesForHammerAndPoints()
	{
		float total = 9;
		float value	= (float)InfoController.get.GetVariable( "TotalGatheredHammerCount" );
		// Passes animate as false so the initial display does not play the pickup effect.
		SetItem( ( int ) value , ( int ) total , false );
		
		int scoreValue = Mathf.RoundToInt( InfoController.get.GetVariable< float >( "Stat_Score" ) );
		SetScore( scoreValue.ToString() );
	}
	
	void OnEnable(){
		InfoController.get.SubscribeToVariable( "Stat_Score", new VariableChanged( this.ScoreChanged ) );
	InfoController.get.SubscribeToVariable( "TotalGatheredHammerCount" , new VariableChanged( this.HammerCountChanged ) );
	}
	
	void OnDisable(){
		InfoController.get.UnsubscribeFromVariable( "Stat_Score", new VariableChanged( this.ScoreChanged ) );
	InfoController.get.UnsubscribeFromVariable( "TotalGatheredHammerCount" , new VariableChanged( this.HammerCountChanged ));
	}
	
	public void ScoreChanged( float previous, float updated )
	{
		int scoreValue = Mathf.RoundToInt( updated );
		SetScore( scoreValue.ToString() );
	}
	
	public void SetScore( string val )
	{
		labelScore.text = val;
	}
	
	public void HammerCountChanged( float previous, float updated )
	{
		float total = 9;
		float value	= 	updated;
		SetItem( ( int ) value , (int)total );
	}
	
	public void SetItem( string count, string total, bool animate = true )
	{
		// Only logs an error and changes nothing; the int overload does the work.
		Debug.LogError( "Use other overload of SetItem" );
	}
	
	public void SetItem( int level, int maxLevel,  bool animate = true )
	{
		//PowersBarPanel
		Vector4 val = powersBarPanel.clipRange;
		// The bar's clip height is a linear blend by the count fraction. For example, 3 of 9 gives
		// 1 + 209 × 1/3 ≈ 70.7, and Mathf.Lerp clamps any count above the maximum to 210.
		val.w = Mathf.Lerp( powersRange.x, powersRange.y, ( float )level / ( float )maxLevel );
		powersBarPanel.clipRange = val;
		
		
		
		if( animate )
		{
			animatingItem = true;
			AnimatePickup(itemRotationTween, itemLensFlare);
		}
	}
	
	public void SetCoin( string count, string total,  bool animate = true   )
	{
		Debug.LogError( "use HUD.singleton.inventoryPanel.SetCoin()" );
	}

	
	private void AnimatePickup( TweenRotation rotationTween, LensFlare flare )
	{
		rotationTween.enabled = true;
		rotationTween.Play( true );
		
		flare.enabled = true;
		
		itemLightPositionTween.enabled = true;
		itemLightPositionTween.Reset();
		itemLightPositionTween.Play( true );
		
		
	}
	
	void Update()
	{
		if (animatingItem)
		{
			float dist = Mathf.Abs( item.transform.localPosition.x -  itemLight.transform.localPosition.x );
			// Brightness grows with the cube of closeness. At 250 units apart, step is 0.5 and
			// brightness is 7 × 0.125 = 0.875; at 0 units it is 7, and at 500 or more it is 0.
			if (dist < 500 )
			{
				float step = (500.0f - dist) / 500.0f;
				itemLensFlare.brightness = 7.0f * step * step * step;
			}
			else
			{
				itemLensFlare.brightness = 0;
			}
		}

	}
	
}
