/*
 * Drives a horizontally dragged panel of 15 reward slots that always comes to rest centred on one
 * slot. init builds the slot x positions, loads each slot's claimed flag from GameState and moves
 * to the first unclaimed slot. Presses, arrow buttons and the number keys change `count`, the
 * target slot. LateUpdate_guanxing then moves the panel toward `m_x[count]`, and Update rescales
 * the two slots nearest the current position while `m_changeStart` is set. setshenyuword refreshes
 * the labels and the OK button for `count`, and clickok grants that slot's reward, saves it and
 * advances.
 */
using UnityEngine;
using System;

public class qiandaodragpanel : UIDraggablePanel
{

	/// <summary>
	/// Number of slots; it sizes `m_x` and bounds `count`. `m_days`, `m_isLingqu` and the reward
	/// switch are all written for exactly 15 entries.
	/// </summary>
	public static int m_count = 15;
	/// <summary>
	/// Panel x position that centres each slot. Index 0 is the largest value, and x falls as the
	/// index rises.
	/// </summary>
	float[] m_x;
	/// <summary>
	/// Signed gap between neighbouring slot positions: (-4710.3 - 335.7) / 14 ≈ -360.43, so it is
	/// negative.
	/// </summary>
	float m_interver;
	Transform[] m_trans;
	/// <summary>
	/// Widgets under each slot's transform, indexed like `m_trans`, so they can be marked changed
	/// after a rescale.
	/// </summary>
	UIWidget[][] m_widget;
	UILabel m_wordLabel;
	UILabel m_shenyu;
	UILabel m_title1;
	UIButton m_leftbt;
	UIButton m_rightbt;
	UISprite m_leftbtSp;
	UISprite m_rightbtSp;
	GameObject m_okButton;
	UIButton m_okUIbt;
	UILabel m_okLable;
	/// <summary>
	/// Day threshold per slot. setshenyuword enables claiming slot i only once the stored day
	/// number reaches `m_days[i]`.
	/// </summary>
	int[] m_days = new int[]{1,2,3,4,5,6,7,9,12,15,18,21,24,27,30 };
	/// <summary>
	/// Claimed flag per slot. init overwrites these initial values from GameState, and clickok sets
	/// the current slot's flag.
	/// </summary>
	bool[] m_isLingqu = new bool[]{ true,false,false,false,false,false,false,false,false,false,false,false,false,false,false};
	/// <summary>
	/// Snap speed in panel units per second. At 60 fps that is about 8.3 units per frame.
	/// </summary>
	float m_speed = 500f;
	int count = 0;
	/// <summary>
	/// Slot targeted when the last press began. LateUpdate_guanxing restores it if the press left
	/// the panel where it was.
	/// </summary>
	int m_countAtClickTime = 0;
	int m_dir;
	float m_step = 0;
	float m_absLength = 0;
	Locale localization;
	/// <summary>
	/// Returns the offset that pulls the panel back inside [`m_x[14]`, `m_x[0]`], or zero when it
	/// is already inside. For example, x = 400 gives (335.7 - 400, 0, 0).
	/// </summary>
	public override Vector3 RestrictWithinBounds_0()
	{
		var constraint = Vector3.zero;   
		
		if (mTrans.localPosition.x > m_x [0] ){
			
			constraint = new Vector3(m_x [0]-mTrans.localPosition.x, 0,0);
		}
		else if (mTrans.localPosition.x < m_x [m_count - 1]  )
		{    
		constraint = new Vector3(m_x [m_count -1]-mTrans.localPosition.x,  0,0);    
		} 
		
		return constraint;
	}
	protected override void Awake_0 ()
	{

	}
	/// <summary>
	/// Multiplies the local scale and position of every child of the grandparent by 1.2, except the
	/// two named children. It runs once, from init.
	/// </summary>
	void fangda()
	{
		
		float m_fangDaRate = 1.2f;
		Transform mygameobject = this.transform.parent.parent;
		
		foreach (Transform child in mygameobject) {
			
			if(child.name == "Inset" || child.name== "lefttopimage" )
				continue;
			child.localScale = child.localScale*m_fangDaRate;
			child.localPosition = child.localPosition *m_fangDaRate;
			
			
		}
		
	}
	/// <summary>
	/// Sets up the panel in order, and the order matters. `m_x` and `m_interver` must exist before
	/// the first move and the scaling done by update0. `m_trans` and `m_widget` must be filled
	/// before update0 calls setdaxiao.
	/// </summary>
	void init()
	{

		fangda ();
		m_x = new float[m_count];
		m_x [0] = 335.7f;
		m_x [14] = -4710.3f;
		m_wordLabel = this.transform.parent.FindChild ("Title").GetComponent<UILabel> ();
		// Interior positions are interpolated from the two fixed ends: `m_x[1]` = 335.7 - 360.43 ≈
		// -24.73.
		m_interver = (m_x [14] - m_x [0]) / (m_count - 1);
		for (int i = 1; i < m_count-1; i++) {
			m_x [i] = m_x [0] + m_interver * i;
		}
		for(int i = 0;i<m_count;i++)
		{
			// A slot counts as claimed only if its stored string is exactly "true". This is the
			// same key that clickok writes.
			if(GameState.GetString ("qiandao" + i) == "true")
			{
				m_isLingqu[i] = true;
			}
			else
			{
				m_isLingqu[i] = false;
			}
		}

		Transform objects =  transform.FindChild("GameObject");
		m_trans = new Transform[objects.childCount];
		for(int i = 0; i<m_trans.Length;i++)
		{
			m_trans[i] = objects.GetChild(i);
		}
		// `m_trans[i]` is treated as slot i, so the order of these children must match the slot
		// order.
		transform.FindChild("GameObject").FindChild("shanluan").FindChild("obj1").gameObject.SetActive(false);
		m_widget = new UIWidget[objects.childCount][];
		for( int i = 0;i<objects.childCount;i++)
		{
			m_widget[i] = m_trans[i].GetComponentsInChildren<UIWidget>();
		}
		m_trans[0].localScale = new Vector3(1.5f,1.5f,1);
		m_shenyu = this.transform.parent.parent.FindChild ("shenyu").GetComponent<UILabel> ();
		m_shenyu.color = Color.yellow;
		m_leftbt = this.transform.parent.parent.FindChild ("leftbt").GetComponent<UIButton> ();
		m_rightbt = this.transform.parent.parent.FindChild ("rightbt").GetComponent<UIButton> ();
		EventDelegate.Add (m_leftbt.onClick, clickleft);
		EventDelegate.Add (m_rightbt.onClick, clickright);
		m_leftbtSp = m_leftbt.GetComponentInChildren<UISprite> ();
		m_rightbtSp = m_rightbt.GetComponentInChildren<UISprite> ();
		m_leftbtSp.color = Color.white;
		m_rightbtSp.color = Color.white;
		m_title1 = this.transform.parent.parent.FindChild ("Title1").GetComponent<UILabel> ();
		m_okButton = (this.transform.parent.parent.FindChild ("ButtonOK")).gameObject;
		m_okButton.SetActive (true);
		m_okUIbt = m_okButton.GetComponent<UIButton> ();
		m_okLable = m_okButton.GetComponentInChildren<UILabel> ();
		m_okLable.text = LocaleManager.Instance.locale.Localise("LOGIN_REWARD_YILINGQU");
		m_okUIbt.onClick.Add (new EventDelegate (clickok));
		UIButton m_close = (this.transform.parent.parent.FindChild ("close")).gameObject.GetComponent<UIButton> ();
		m_close.onClick.Add (new EventDelegate (clickClose));
		// Picks the first unclaimed slot. If all 15 are claimed, it falls back to the last one.
		int index = -1;
		for(int i = 0;i<m_isLingqu.Length;i++)
		{
			if(!m_isLingqu[i])
			{
				index = i;
				break;
			}
		}
		Debug.Log("index = " + index);
		if(index == -1)
		{
			index = m_isLingqu.Length-1;
		}
		count = index;
		// Jumps straight to the chosen slot. update0 then sets its scale, and setshenyuword fills
		// the labels.
		MoveRelative( new Vector3(m_x [count] - mTrans.localPosition.x, 0, 0));
		update0 ();
		setshenyuword (count);
		// With no network yet, the labels are refreshed by getTimeSucess once the time arrives.
		// clickClose removes this same handler.
		if( !MeiRiLingQuManager.getInstance().m_hasNet)
		{
			MeiRiLingQuManager.getInstance().m_eventTimeGetSucess += getTimeSucess;
		}
		new timeControlOnce (delaybuding, 0.5f);
	}
	/// <summary>
	/// Runs 0.5 s after init and marks every slot widget as changed.
	/// </summary>
	void delaybuding()
	{
		for(int i = 0;i<m_widget.Length;i++)
		{
			
			for( int j = 0;j<m_widget[i].Length;j++)
			{
				
				m_widget[i][j].SetMChange(true);
			}
		}
	}
	protected override void start_0()
	{

		init ();
	}
	/// <summary>
	/// Only steps the target if a slot remains to the left. The 1-unit nudge to the right means
	/// that, when LateUpdate_guanxing recomputes `count`, truncating the position lands on the
	/// previous slot. At slot k, (m_x[k] + 1 - m_x[0]) / `m_interver` ≈ k - 0.003 truncates to k -
	/// 1, and a positive change adds nothing.
	/// </summary>
	void clickleft()
	{
		if (count > 0)
		{
			count--;
			m_lastx = mTrans.localPosition.x;
			m_initGuanxing = true;
			m_changeStart = true;
			m_changeNumLeft = 0;
			m_changeNumRight = 1;
			mShouldMove = true;
			mPressed = false;
			MoveRelative( new Vector3(1, 0,0));
		}
	}
	/// <summary>
	/// Mirrors clickleft. The -1 nudge gives ≈ k + 0.003, which truncates to k, and the negative
	/// change adds 1, so the target becomes k + 1.
	/// </summary>
	void clickright()
	{
		if (count < m_count - 1)
		{
			count++;

			m_lastx = mTrans.localPosition.x;
			m_initGuanxing = true;
			m_changeStart = true;
			m_changeNumLeft = 0;
			m_changeNumRight = 1;
			mShouldMove = true;
			mPressed = false;
			MoveRelative( new Vector3(-1, 0,0));
		}
	}
	void getTimeSucess()
	{
		setshenyuword (count);
		MeiRiLingQuManager.getInstance().m_eventTimeGetSucess -= getTimeSucess;
	}
	/// <summary>
	/// Fills the text and title labels for slot `num`. Network state decides the OK button. With no
	/// network it is disabled. If the slot is claimed it is disabled and shows the claimed text.
	/// Otherwise it is enabled only when the stored day number is at least `m_days[num]`. For slot
	/// 7 (threshold 9), a day number of 8 keeps it disabled.
	/// </summary>
	void setshenyuword(int num)
	{
		localization = LocaleManager.Instance.locale;
		m_wordLabel.text = localization.Localise("LOGIN_REWARD_TEXT"+ (num+1).ToString () );
		m_shenyu.text = LocaleManager.Instance.locale.Localise("LOGIN_REWARD_SHENYUTIAN0")+ m_days[num] + LocaleManager.Instance.locale.Localise("LOGIN_REWARD_SHENYUTIAN1");
		if(MeiRiLingQuManager.getInstance().m_hasNet)
		{
			int thisdaynum = GameState.GetInt("dijitianqiandao");
			string titleFormat = LocaleManager.Instance.locale.Localise("LOGIN_REWARD_TITLE");
			m_title1.text = titleFormat.Replace("{0}",thisdaynum.ToString());
			if(!m_isLingqu[num])
			{
				if(thisdaynum>= m_days[num])
				{
					m_okUIbt.enabled = true;
					m_okLable.text = LocaleManager.Instance.locale.Localise("LOGIN_REWARD_LINGQU");
				}
				else{
					m_okUIbt.enabled = false;
					m_okUIbt.UpdateColor (false, false);
					m_okLable.text = LocaleManager.Instance.locale.Localise("LOGIN_REWARD_LINGQU");
				}
			}
			else{

				m_okUIbt.enabled = false;
				m_okUIbt.UpdateColor (false, false);
				m_okLable.text = LocaleManager.Instance.locale.Localise("LOGIN_REWARD_YILINGQU");
			}
			
		}
		else{
			m_title1.text = LocaleManager.Instance.locale.Localise("LOGIN_REWARD_WEILIANWANG");
			m_okUIbt.enabled = false;
			m_okUIbt.UpdateColor (false, false);
			m_okLable.text = LocaleManager.Instance.locale.Localise("LOGIN_REWARD_LINGQU");
		}
	}
	/// <summary>
	/// Number keys 1 and 2 step the target and snap to it directly, clamping `count` to 0..14.
	/// </summary>
	protected override void LateUpdate_0 ()
	{
		if (Input.GetKeyDown (KeyCode.Alpha1)) {
			count--;
			if(count<0)
			{
				count =0;
			}
			MoveRelative( new Vector3(m_x [count] - mTrans.localPosition.x, 0, 0));
			setshenyuword(count);
		}
		if (Input.GetKeyDown (KeyCode.Alpha2)) {
			count++;
			if(count == m_count)
			{
				count = m_count - 1;
				
			}
			MoveRelative( new Vector3(m_x [count] - mTrans.localPosition.x, 0, 0));
			setshenyuword(count);
			
		}
	}
	bool m_initGuanxing = false;
	/// <summary>
	/// On the first call after a press or arrow click, the slot is derived from the position. For x
	/// = 100: (100 - 335.7) / -360.43 ≈ 0.65 truncates to 0. Movement toward lower x adds one
	/// (giving 1), no movement restores `m_countAtClickTime`, and the result is capped at 14.
	/// </summary>
	protected override void LateUpdate_guanxing(){
		if (m_initGuanxing) {
			m_initGuanxing = false;
			count = (int)((mTrans.localPosition.x - m_x [0]) / m_interver);
			float changex = mTrans.localPosition.x - m_lastx;
			if(changex <0)
			{
				count = count+1;
			}
			else if(changex == 0)
			{
				count = m_countAtClickTime;
			}
			if(count>14)
			{
				count = 14;
			}
			setshenyuword(count);
		}
		

		// Each call moves at most `m_speed` × deltaTime toward `m_x[count]`, without overshooting.
		// Within 0.001 the move stops, and clearing `m_changeStart` stops the rescaling done by
		// Update.
		m_absLength = Mathf.Abs ( m_x [count] - mTrans.localPosition.x );
		if (m_absLength > 0.001f) {
			
			if (m_x [count] > mTrans.localPosition.x) {
				m_dir = 1;	
			} else {			
				m_dir = -1;
				
			}
			m_step = m_speed * RealTime.deltaTime;
			m_step = Mathf.Min(m_absLength,m_step);
			
			MoveRelative( new Vector3(m_step*m_dir, 0,0));
			
		} else {
			
			m_changeStart = false;
			
		}
	}
	bool m_changeStart = false;
	int m_changeNumRight;
	int m_changeNumLeft = 0;
	float m_changeBili = 0;
	float m_lastx = 0;
	/// <summary>
	/// Only the press, not the release, is handled. It records the start x and the current target
	/// for the recomputation in LateUpdate_guanxing.
	/// </summary>
	public override void press_0(bool pressed)
	{
		if (pressed) {
			m_lastx = mTrans.localPosition.x;
			m_initGuanxing = true;
			m_countAtClickTime = count;
			m_changeStart = true;
			m_changeNumLeft = 0;
			m_changeNumRight = 1;
		}
	}
	/// <summary>
	/// Resets the last two scaled slots to 1, then scales the two slots the position lies between.
	/// The left one gets 1 + 0.5·(1 - fraction) and the right one 1 + 0.5·fraction. At exactly
	/// `m_x[2]`, adding 0.01 gives just under 2, so the left index is 1 with fraction 1: slot 1
	/// gets 1 and slot 2 gets 1.5. Halfway between two slots, both get 1.25.
	/// </summary>
	void update0()
	{
		setdaxiao (m_changeNumLeft, 1);
		setdaxiao (m_changeNumRight, 1);
		m_changeNumLeft = (int)((mTrans.localPosition.x-m_x[0]+0.01f) / m_interver);
		m_changeNumRight = m_changeNumLeft + 1;
		m_changeBili = (mTrans.localPosition.x - (m_x [0] + m_interver * m_changeNumLeft)) / m_interver;
		setdaxiao (m_changeNumLeft, (1-m_changeBili)*0.5f+1);
		setdaxiao (m_changeNumRight, m_changeBili*0.5f+1);
	}
	public void Update()
	{
		if (m_changeStart) {
			update0 ();
		}
	}
	/// <summary>
	/// Sets slot `num` to a uniform scale in x and y and marks its widgets as changed.
	/// </summary>
	void setdaxiao(int num,float daxiao)
	{
		m_trans [num].localScale = new Vector3 (daxiao, daxiao, 1);
		for(int i =0;i<m_widget[num].Length;i++)
		{
			m_widget[num][i].SetMChange(true);
		}
	}
	void clickok()
	{
		// The claimed flag is written before the reward and persisted by the Save call below.
		GameState.SetString ("qiandao" + count, "true");
		
		// The reward depends only on the slot index, 0 to 14.
		switch (count) {
		case 0:
			GameState.IncrementCurrencyCount (Currency.Coin, 1688);
			break;
		case 1:
			ItemSet items = ItemManager.Instance.GetItemSet("singleuse");
			// Boosters are found by item name in the "singleuse" set.
			foreach(Item myitem in items.items)
			{
				if(myitem.name == "Booster_CoinMagnet_1" || myitem.name == "Booster_SuperBlueBoost_1")
					
					
					((Item_Consumable)myitem).consumable.CurrentCount += 3;
			}
			break;
		case 2:
			GameState.IncrementMysteryBoxCount( 5,false);

			break;
		case 3:
			GameState.IncrementCurrencyCount( Currency.Gem, 18);
			break;
		case 4:
			GameState.IncrementCurrencyCount (Currency.Coin, 3888);
			break;
		case 5:
			items = ItemManager.Instance.GetItemSet("singleuse");
			foreach(Item myitem in items.items)
			{
				if(myitem.name == "Booster_Headstart_1" || myitem.name == "Gizmo_ComboIncreaseMultipler" )
					
					
					((Item_Consumable)myitem).consumable.CurrentCount ++;
			}
			break;
		case 6:
			items = ItemManager.Instance.GetItemSet("singleuse");
			foreach(Item myitem in items.items)
			{
				if(myitem.name == "Booster_SuperBlueBoost_1" || myitem.name == "Gizmo_ComboIncreaseMultipler" )
					
					
					((Item_Consumable)myitem).consumable.CurrentCount += 2;
			}
			break;
		case 7:
			GameState.IncrementMysteryBoxCount( 8,false);
			break;
		case 8:
			GameState.IncrementCurrencyCount( Currency.Gem, 28);
			break;
		case 9:
			GameState.IncrementCurrencyCount( Currency.CharacterToken0, 10);
			break;
		case 10:
			GameState.IncrementCurrencyCount (Currency.Coin, 5888);
			break;
		case 11:
			items = ItemManager.Instance.GetItemSet("singleuse");
			foreach(Item myitem in items.items)
			{
				if(myitem.name == "Booster_SuperBlueBoost_1" || myitem.name == "Gizmo_ComboIncreaseMultipler" || 
				   myitem.name == "Booster_Headstart_1" || myitem.name == "Booster_CoinMagnet_1" )
					
					
					((Item_Consumable)myitem).consumable.CurrentCount ++;
			}
			break;
		case 12:
			GameState.IncrementMysteryBoxCount( 10,false);
			break;
		case 13:
			GameState.IncrementCurrencyCount( Currency.Gem, 38);
			break;
		case 14:
			GameState.IncrementCurrencyCount( Currency.CharacterToken1, 100);
			break;
		}
		GameState.Save ();
		m_isLingqu [count] = true;
		m_okUIbt.enabled = false;
		m_okLable.text = LocaleManager.Instance.locale.Localise("LOGIN_REWARD_YILINGQU");
		// After claiming, the panel moves to the next slot. At the last slot, clickright does
		// nothing.
		clickright();
	}
	/// <summary>
	/// Detaches the time handler under the same no-network condition init used to attach it. Unless
	/// the channel name equals the one string shown, it then shows the push menu when that menu's
	/// ShowBeforeMainMenu flag is set.
	/// </summary>
	void clickClose()
	{
		if(!MeiRiLingQuManager.getInstance().m_hasNet)
		{
			MeiRiLingQuManager.getInstance().m_eventTimeGetSucess -= getTimeSucess;
		}
		string channelName = Normerix1Manager.Instance.GetChannelName();
		
		if(channelName != "telecom3")
		{
			PushMenu pushmenu =  SkiGameManager.Instance.finishShopMenu as PushMenu;
			
			if( pushmenu.ShowBeforeMainMenu)
			{
				pushmenu.m_pushType = PushType.first;
				pushmenu.SetPushMenu();
			}
		}
		
	}
}
