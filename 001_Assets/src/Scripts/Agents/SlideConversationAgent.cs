/*
 * Conversation agent that presents dialogue as a close-up. On start, the puppets of both the agent
 * and the player are frozen, turned to face the camera and slid into fixed camera-relative spots;
 * on stop they slide back out and are released and snapped. Speak plays the card's voice line and
 * uses a _PLAYER_ marker to decide whether the TradingGamePlayer or this agent talks while the
 * other listens. Draw and DrawCard render the card, its replies and a name tag with IMGUI, laid
 * out in a 2048x1536 reference space except at the 960x540 web size.
 */
using UnityEngine;
using System.Collections;
using Dialogue;

public class SlideConversationAgent : Agent
{
	protected bool isSpeaking = false;
	
	/// <summary>
	/// Camera-local positions: the agent stands 0.65 to the right and the player 0.65 to the left,
	/// both 1 below and 5.5 in front of the camera.
	/// </summary>
	public Vector3 conversationPosition = new Vector3(0.65f, -1f, 5.5f);
	public Vector3 playerConversationPosition = new Vector3(-0.65f, -1f, 5.5f);
	/// <summary>
	/// Camera-local offset that the agent slides in from and out to; the player uses its negation,
	/// so the two come from opposite sides.
	/// </summary>
	public Vector3 slideVector = new Vector3(2f, 0f, 0f);
	public float slideDuration = 0.4f;
	
	private float heightScalar = 1f;
	private float reverseHeightScalar = 1f;
	
	protected override void DoStartConversation ()
	{
		base.DoStartConversation();
		
		if (puppet)
		{
			suspendPuppet = true;
			// Looking along the reverse of the camera's forward makes the puppet face the camera,
			// and realRotation gets the same value.
			puppet.rotation = Quaternion.LookRotation(-CameraController.get.forward, Vector3.up);
			realRotation = Quaternion.LookRotation(-CameraController.get.forward, Vector3.up);
			
			StartCoroutine(SlideIntoView(puppet, conversationPosition, slideVector));
		}
		
		var player = Player.get;
		if (player.puppet)
		{
			player.suspendPuppet = true;
			player.puppet.rotation = Quaternion.LookRotation(-CameraController.get.forward, Vector3.up);
			// Started on the player's component, so this slide is tied to the player object rather
			// than this agent.
			player.StartCoroutine(SlideIntoView(player.puppet, playerConversationPosition, -slideVector));
		}
		
		// The opening card is voiced as soon as the slides have begun.
		if(GetConversation<Dialogue.Conversation>().currentCard != null)
			currentSpeakingAgent.Speak(GetConversation<Dialogue.Conversation>().currentCard.question.text,GetConversation<Dialogue.Conversation>().currentCard.question.guid);
	}
	
	protected bool IsPlayerCard(Dialogue.Card card)
	{
		return card.question.nakedText.Contains("_PLAYER_");
	}
	
	public override void Speak(string text, string id)
	{
		// A scene object named TradingGamePlayer carrying that component is required.
		TradingGamePlayer systemPlayer = GameObject.Find("TradingGamePlayer").GetComponent<TradingGamePlayer>();
		
		// An id that is empty after trimming means there is no voice line, but the text is still
		// animated.
		if(Utilities.Trim(id) != string.Empty)
		{
            // hack to hold on until the audio is played.
			VoiceController.get.Play(id,true);
			StartCoroutine("SpeakWait");
		}
		
		if(GetConversation<Dialogue.Conversation>().currentCard != null)
		{
			// A player card makes this agent listen while the player speaks, and any other card
			// does the reverse.
			if(IsPlayerCard(GetConversation<Dialogue.Conversation>().currentCard))
			{ 
				if( animationController)
				{
					animationController.StopSpeaking();
					PlayListenAnimation();				
				}
				
				systemPlayer.SpeakCard(text);
			}
			else
			{
				if(animationController)
				{
					animationController.Speak(text,DoneSpeaking);
					PlayTalkAnimation();
				}
				
				systemPlayer.ListenToCard();
			}
		}
	}
	
	protected IEnumerator SpeakWait()
	{
		// Works in two phases, waiting for the voice clip to start and then for it to finish, with
		// isSpeaking kept true through both and cleared only after the clip ends.
		while(!AudioController.get.IsPlaying("VoiceController")) {
			isSpeaking = true;
			yield return 0;
		}
		
		while(AudioController.get.IsPlaying("VoiceController")) {
			isSpeaking = true;
			yield return 0;
		}
		isSpeaking = false;
	}
	
	protected override void DoStopConversation ()
	{
		base.DoStopConversation();
		
		StartCoroutine(DoStopConversationRoutine());
	}
	
	protected IEnumerator DoStopConversationRoutine()
	{
		if (puppet)
		{
			StartCoroutine(SlideOutOfView(puppet, conversationPosition, slideVector));
		}
		
		var player = Player.get;
		if (player.puppet)
		{
			StartCoroutine(SlideOutOfView(player.puppet, playerConversationPosition, -slideVector));
		}
		
		// Waits slightly past the slide (0.5 s with the default 0.4 s) so both slides finish
		// before the puppets are released.
		yield return new WaitForSeconds(slideDuration + 0.1f);
		
		suspendPuppet = false;
		SnapPuppet();
		
		player.suspendPuppet = false;
		player.SnapPuppet();
		player.PlayContainer("C_Idle");
	}
	
	protected IEnumerator SlideIntoView(Transform t, Vector3 conversationPosition, Vector3 slideVector)
	{
		Vector3 to = CameraController.get.cachedTransform.TransformPoint(conversationPosition);
		// The start point is the resting spot plus slideVector turned into world space by the
		// camera, for example 2 units to the camera's right for the agent.
		Vector3 from = to + CameraController.get.cachedTransform.TransformDirection(slideVector);
		
		yield return StartCoroutine(Slide(t, from, to, slideDuration));
	}
	
	protected IEnumerator SlideOutOfView(Transform t, Vector3 conversationPosition, Vector3 slideVector)
	{
		Vector3 from = CameraController.get.cachedTransform.TransformPoint(conversationPosition);
		// Mirror of SlideIntoView, moving from the resting spot out along the offset.
		Vector3 to = from + CameraController.get.cachedTransform.TransformDirection(slideVector);
		
		yield return StartCoroutine(Slide(t, from, to, slideDuration));
	}
	
	protected IEnumerator Slide(Transform t, Vector3 from, Vector3 to, float time)
	{
		var startTime = Time.time;
		float ratio = 1f;
		// Because ratio starts at 1, the loop always runs once. Each frame places t at
		// elapsed/time along the path, so 0.2 s into a 0.4 s slide puts it halfway. On the frame
		// ratio passes 1, Lerp clamps it so t lands on 'to', and the loop ends; it also stops if
		// the transform is destroyed.
		while(ratio <= 1f && t)
		{
			ratio = (Time.time - startTime) / time;
			t.position = Vector3.Lerp(from, to, ratio);
			yield return 0;
		}
	}
	
	protected void OnValidate()
	{
		// While talking, Inspector edits to the two positions move the puppets immediately.
		if(isTalking)
		{
			if(puppet)
			{
				puppet.position = CameraController.get.cachedTransform.TransformPoint(conversationPosition);
			}
			
			if(Player.get != null && Player.get.puppet)
			{
				Player.get.puppet.position = CameraController.get.cachedTransform.TransformPoint(playerConversationPosition);
			}
			else if(Player.get != null && Player.get.puppet)
			{
				Player.get.puppet.position = CameraController.get.cachedTransform.TransformPoint(playerConversationPosition);
			}
		}
	}

	/// <summary>
	/// The empty override means the base puppet update does nothing here, leaving puppets where the
	/// slides put them.
	/// </summary>
	public override void UpdatePuppet()
	{ }
	
	
	private bool isWeb
	{
		// Only exactly 960x540 counts as web, and any other size takes the HD path.
		get { return Screen.width == 960 && Screen.height == 540; }
	}
	
    private bool isPadSD
	{
		get { return (Screen.width < 2048) && (Screen.height < 1536) && !isWeb; }
	}
	
    private bool isPadHD
	{
		get { return (Screen.width >= 2048) && (Screen.height >= 1536); }
	}
	
    /// <summary>
    /// Gap between the dialogue box and the bottom edge: 15 on web and 30 otherwise, in reference
    /// pixels when scaled.
    /// </summary>
    private float yOffset
	{
		get { return isWeb ? 15 : 30; }
	}
	
	protected override void Draw (GUIController.GUIBlock block)
	{
		var conversation = GetConversation<Dialogue.Conversation>();
		
		var thisCard = conversation.currentCard;
		if(thisCard != null)
		{
			// The card is marked seen on every draw call, not just once.
			conversation.SetSeen(thisCard.name);
			
			Rect baseSize = new Rect(0,0,2048,1536);
 			// Scales from the 1536-high reference, so a 768-pixel screen gives heightScalar 0.5
 			// and reverseHeightScalar 2. The uniform scale lets the rects below be written in
 			// reference pixels.
 			heightScalar = Screen.height / baseSize.height;
			reverseHeightScalar = baseSize.height / Screen.height;
			
			// hack because web wants to always be at desktop res 
			if(!isWeb)
			{
				var matrix = Matrix4x4.TRS(Vector3.zero,Quaternion.identity,new Vector3(heightScalar,heightScalar,1));
	            GUI.matrix = matrix; 
			}
			
			var centerArea = isWeb ? GUI.skin.GetStyle("ConversationArea") : GUI.skin.GetStyle("ConversationAreaHD");
			var texture = centerArea.normal.background;
			
			// center it 
			Rect conversationArea = new Rect(0,0,10,10);
			if(isWeb)
			{
				conversationArea = new Rect(Screen.width/2 - texture.width/2,Screen.height-texture.height-yOffset,texture.width,texture.height);
			}
			else
			{
				 // Screen.width*reverseHeightScalar is the screen width in reference pixels, so
				 // this centres the box; for example, 1366x768 gives 2732 wide and a centre of
				 // 1366.
				 conversationArea = new Rect(Screen.width*reverseHeightScalar/2 - texture.width/2,baseSize.height-texture.height-yOffset,texture.width,texture.height);
			}
			
			GUILayout.BeginArea(conversationArea,centerArea);
			DrawCard(thisCard);
			GUILayout.EndArea();
			
			DrawName(baseSize, conversationArea, IsPlayerCard(thisCard.question.nakedText));
			
			// restore it so we don't break the world
			GUI.matrix = Matrix4x4.identity;
		}
		else if(isTalking && Event.current.type == EventType.Repaint)
		{
			// Checked only on Repaint, so the stop happens once per frame rather than for every
			// GUI event.
			StopConversation();
		}
	}
	
	protected override void DrawCard (Dialogue.Card card)
	{
		conversationScroll = GUILayout.BeginScrollView(conversationScroll);
		
		
		var question = isWeb ? GUI.skin.GetStyle("ConversationText") : GUI.skin.GetStyle("ConversationTextHD");
		
		// Height is measured on the raw text, including any _PLAYER_ marker, plus a newline for
		// spacing, while the drawn text has the marker removed.
		var questionRect = GUILayoutUtility.GetRect(new GUIContent(card.question.nakedText+"\n"),question);
		var text = card.question.nakedText;
		if(IsPlayerCard(text))
		{
			// make the question npc looking
			FormatPlayerCard(ref text);
		}
		// Each string is drawn twice: a black copy one pixel down and right as a shadow, then the
		// styled text on top.
		DrawBlackText(questionRect,text + "\n",question);
		GUI.Label(questionRect,text + "\n",question);

		for(int i = 0; i < card.validReplies.Count; i++)
		{
			if(card.validReplies[i].text != string.Empty)
			{
				// Leading tabs indent the replies under the question.
				var replyText = "\t\t" + card.validReplies[i].nakedText;
				var replyRect = GUILayoutUtility.GetRect(new GUIContent(replyText),question);
				DrawBlackText(replyRect,replyText,question);
				
				// Clicking a reply advances the card and voices the next one if a current card
				// remains.
				if(GUI.Button(replyRect,replyText,question))
				{	
					ReplySelected(card.question.text,card.replies[i].text);
					card.SelectReply(i);
					if(GetConversation<Dialogue.Conversation>().currentCard != null)
						Speak(GetConversation<Dialogue.Conversation>().currentCard.question.text,GetConversation<Dialogue.Conversation>().currentCard.question.guid);
				}
			}
		}
		
		// With no valid replies a Close button appears that clears next; once no current card
		// remains, Draw stops the conversation.
		if(card.validReplies.Count == 0 
		   && GUILayout.Button("\t\t[" + Local.STR["Close"] + "]",question)) 
		{
			GetConversation<Dialogue.Conversation>().next = string.Empty;
		}
		GUILayout.EndScrollView();
	}
	
	protected override void ReplySelected(string question, string reply)
	{}
	
	protected void DrawName(Rect screen, Rect conversationArea, bool isPlayerCard)
	{
		var namecard = isWeb ? GUI.skin.GetStyle("ConversationNameTag") : GUI.skin.GetStyle("ConversationNameTagHD");
		var texture = namecard.normal.background;
		Rect nameRect;
		if(isWeb)
		{
			// The tag is centred 5/6 of the way across the box and straddles its top edge, half
			// above and half below.
			nameRect = new Rect(conversationArea.xMin + conversationArea.width * 5/6 - texture.width/2,Screen.height-conversationArea.height-yOffset-texture.height/2,texture.width,texture.height);
		}
		else
		{
			// The HD variant measures from the reference height and shifts left by a full tag
			// width instead of half.
			nameRect = new Rect(conversationArea.xMin + ((conversationArea.xMax - conversationArea.xMin)*5/6) - texture.width/2*2,screen.height-conversationArea.height-yOffset-texture.height/2,texture.width,texture.height);
		}
		
		// The title is the localised name keyed by this GameObject's name. Player cards use
		// Sigrid_Village for the Sigrid template and ErikAdult for any other.
		string title = Local.STR[this.name];
		if(isPlayerCard)
		{
			if(Player.get.templateID == TemplateID.Sigrid)
			{
				title = Local.STR["Sigrid_Village"];
			}
			else 
			{
				title = Local.STR["ErikAdult"];
			}
		}


		
		DrawBlackText(nameRect,title,namecard);
		GUI.Label(nameRect,title,namecard);
	}
	
	private void DrawBlackText(Rect rect, string text, GUIStyle style)
	{
		// Copies the style so the black colour does not change the shared skin style.
		GUIStyle blackText = new GUIStyle(style);
		blackText.normal.textColor = Color.black;
		
		var shadowRect = new Rect(rect.x + 1, rect.y + 1,rect.width,rect.height);
		GUI.Label(shadowRect,text,blackText);
	}
	
	private bool IsPlayerCard(string text)
	{
		return text.Contains("_PLAYER_");
	}
	
	private void FormatPlayerCard(ref string text)
	{
		// Strips every _PLAYER_ marker so player lines show as plain text.
		text = text.Replace("_PLAYER_",string.Empty);
	}
	
}
