/**
 *  @file   KeyInput.cs
 *  @brief  キー入力およびマウス、タッチなどの様々な入力ハンドリング
 */

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

/// <summary>
/// キー入力およびマウス、タッチなどの様々な入力をハンドリングします。<br/>
/// 文字通りキー入力がメインなのかと思いきや、この中でプレイヤーの様々な入力に対する処理を行います。<br/>
/// カーソルの移動や移動先の処理、システムキーの設定などがここで行われていることが多くなっています。<br/>
/// </summary>
public class KeyInput : MonoBehaviour 
{
	//共通
	public static
	bool AllLock			= false;

	//カーソル
	GameObject Cursor;
	/// <summary>
	/// Four corner sprites of the focus frame, all parented to Cursor by CreateCursor. They stay
	/// null until CreateCursor runs, and SetCursor and SetLayer skip the frame entirely unless all
	/// four exist.
	/// </summary>
	SpriteBase TL;
	SpriteBase BL;
	SpriteBase TR;
	SpriteBase BR;
	/// <summary>
	/// The GameObject the keyboard cursor currently sits on. Null means no keyboard focus; while it
	/// is null, LateUpdate uses the targetless arrow loop instead of neighbour navigation.
	/// ClearCursor copies it into FirstTarget before nulling it.
	/// </summary>
	public GameObject target;
	public GameObject FirstTarget;

	/// <summary>
	/// Set true after a cursor move or a Submit and cleared near the end of LateUpdate once the
	/// polled axes are all below 0.1 in magnitude.
	/// </summary>
	bool repeatFlag		= false;
	/// <summary>
	/// Seconds that any arrow has been held without a break. It is reset to 0 on the first frame
	/// with no arrow held, so a hold only starts repeating after Repeat's 0.8 s threshold.
	/// </summary>
	float repeatCount	= 0.0f;
	/// <summary>
	/// Grows every frame, even on frames that return early. Repeat resets it when it fires, so it
	/// sets the spacing between repeated moves.
	/// </summary>
	float repeatInterval= 0.0f;
	
	/// <summary>
	/// Allows only one flick per touch contact. It is cleared only on a frame with no touches at
	/// all.
	/// </summary>
	bool flickInterval = false;
	bool isClick = false;
	
	/// <summary>
	/// Counts down each LateUpdate, and input handling is skipped while it is positive. INPUT_WAIT
	/// is 0, so assigning it puts no delay on the next frame, because the next decrement makes the
	/// value negative.
	/// </summary>
	float inputWait = 0f;
	const float INPUT_WAIT = 0f;
	/// <summary>
	/// Screen position of the last left-button press. The release handler uses it to decide whether
	/// the mouse moved too far for the release to count as a click.
	/// </summary>
	Vector2 lastClick;
	/// <summary>
	/// Mouse position from the previous processed frame, used for the drag delta. It is not updated
	/// on frames where the cursor-navigation block returns early.
	/// </summary>
	Vector2 lastMousePosition;
	/// <summary>
	/// When false, LateUpdate only resets the shortcut button sprites and returns, so no callbacks
	/// fire.
	/// </summary>
	public bool Enabled = true;
	public bool CursorInput = true;
	public bool ButtonInput = true;
	public bool FlickInput = true;
	public bool ClickInput = true;
	public bool ScrollInput = true;
	/// <summary>
	/// Snapshot of the touch at its start, or at the last flick. Touch is a struct, so later
	/// changes to the live touch do not alter it, and flick distance is measured from it.
	/// </summary>
	Touch firstTouch;
	bool lastVerticalFlag;
	bool lastHorizontalFlag;
	
	/// <summary>
	/// Optional listeners. Null entries are skipped, and each callback fires from LateUpdate at
	/// most once per check.
	/// </summary>
	public Action<Direction> OnArrowKeyPress;
	public Action<Direction> OnArrowKeyHold;
	public Action<Direction> OnArrowKeyRelease;
	public Action<Direction, int> OnFlick;
	/// <summary>
	/// Key callbacks fire only on key release, and only the first matching entry in LateUpdate's
	/// list fires per frame.
	/// </summary>
	public Action OnSubmitKey;
	public Action OnCancelKey ;
	public Action OnMenuKey;
	public Action OnOptionKey;
	public Action OnL1Key;
	public Action OnR1Key;
	public Action OnPlusKey;
	/// <summary>
	/// On-screen buttons that mirror the hardware keys. LateUpdate pairs them by array index with
	/// the key checkers, swapping their sprites and raising their events when the key changes
	/// state.
	/// </summary>
	public Button ShortcutUp;
	public Button ShortcutDown;
	public Button ShortcutLeft;
	public Button ShortcutRight;
	public Button ShortcutSubmit;
	public Button ShortcutCancel;
	public Button ShortcutMenu;
	public Button ShortcutOption;
	public Button ShortcutL1;
	public Button ShortcutR1;
	public Button ShortcutPlus;

	/// <summary>
	/// OnScroll receives a position and a delta. The touch path passes screen pixels, the
	/// mouse-drag path passes world units, and the wheel path passes a zero position.
	/// </summary>
	public Action OnMouseRightClick;
	public Action<Vector2, Vector2> OnScroll;
	public Action<float> OnMouseWheel;
	
	
	/// <summary>
	/// Delay before OnScroll may fire. It is set to 0.05 s on a touch start or mouse press, so a
	/// tap does not immediately scroll, and reset to 0 on release.
	/// </summary>
	float scrollWait = 0;
	
	//選択中のコンポーネント
	public bool keepSelect = false;
	/// <summary>
	/// The Button that SetCursor last selected. It is unselected when the cursor moves to another
	/// object or in ClearCursor, unless keepSelect is set.
	/// </summary>
	Button selectedButton = null;
	/// <summary>
	/// Builds the focus frame from one corner image drawn four times. Each copy is rotated (0, 90,
	/// 270 or 180 degrees) so it faces its own corner, and all four sit under a single "KeyCursor"
	/// parent so they can be shown or hidden together.
	/// </summary>
	public void CreateCursor(int priority=1000)
	{
		Cursor = new GameObject();
		Cursor.name = "KeyCursor";
		Cursor.transform.parent = gameObject.transform;
		Cursor.SetZ(-priority);
		
		TL = Game.NewSprite(2000, 1000, "keycursor_1", priority, false, false, true);
		TL.transform.parent = Cursor.transform;
		
		BL = Game.NewSprite(2000, 1200, "keycursor_1", priority, false, false, true);
		BL.transform.Rotate(0, 0, 90);
		BL.transform.parent = Cursor.transform;
		
		TR = Game.NewSprite(2200, 1000, "keycursor_1", priority, false, false, true);
		TR.transform.Rotate(0, 0, 270);
		TR.transform.parent = Cursor.transform;
		
		BR = Game.NewSprite(2200, 1200, "keycursor_1", priority, false, false, true);
		BR.transform.Rotate(0, 0, 180);
		BR.transform.parent = Cursor.transform;

		Action<GameObject> FlashingEffect = (t) =>
		{
			// iTween fades each corner toward 75% grey over 1 s and back, looping indefinitely,
			// which gives the frame its flashing look.
			iTween.ColorTo(t, iTween.Hash("r", 0.75f, "g", 0.75f, "b", 0.75f, "time",
				1.0f, "looptype", "pingPong"));
		};
		FlashingEffect( TL.gameObject );
		FlashingEffect( BL.gameObject );
		FlashingEffect( TR.gameObject );
		FlashingEffect( BR.gameObject );
	}
	
		/// <summary>
		/// True when left is held, pressed or released in the given phase, from the arrow key or
		/// any of the three axes below -0.5. 6thAxis only counts while SwapKey is off, because
		/// SwapKey hands that axis to Cancel and Option. Empty falls into the default (held) case.
		/// </summary>
		bool Left(KeyInput.KeyPhase phase=KeyInput.KeyPhase.Default)
		{
			switch(phase)
			{	
				case KeyInput.KeyPhase.Press:	return
						Input.GetKeyDown( KeyCode.LeftArrow )
					||	( !SaveData.Common.SwapKey && MyAxisUpdate.isAxis( "6thAxis", -0.5, phase ))
					||	MyAxisUpdate.isAxis("XAxis", -0.5, phase)
					||	MyAxisUpdate.isAxis("4thAxis", -0.5, phase);
					
				case KeyInput.KeyPhase.Release:	return
						Input.GetKeyUp( KeyCode.LeftArrow )
					||	( !SaveData.Common.SwapKey && MyAxisUpdate.isAxis( "6thAxis", -0.5, phase ))
					||	MyAxisUpdate.isAxis("XAxis", -0.5, phase)
					||	MyAxisUpdate.isAxis("4thAxis", -0.5, phase);
					
				default: 						return
						Input.GetKey( KeyCode.LeftArrow )
					||	( !SaveData.Common.SwapKey && MyAxisUpdate.isAxis( "6thAxis", -0.5, phase ))
					||	MyAxisUpdate.isAxis("XAxis", -0.5, phase)
					||	MyAxisUpdate.isAxis("4thAxis", -0.5, phase);
			}
		}
		bool Right(KeyInput.KeyPhase phase=KeyInput.KeyPhase.Default)
		{
			switch(phase)
			{	
				case KeyInput.KeyPhase.Press:	return
						Input.GetKeyDown( KeyCode.RightArrow )
					||	( !SaveData.Common.SwapKey && MyAxisUpdate.isAxis( "6thAxis",  0.5, phase ))
					||	MyAxisUpdate.isAxis("XAxis",  0.5, phase)
					||	MyAxisUpdate.isAxis("4thAxis", 0.5, phase);
					
				case KeyInput.KeyPhase.Release:	return
						Input.GetKeyUp( KeyCode.RightArrow )
					||	( !SaveData.Common.SwapKey && MyAxisUpdate.isAxis( "6thAxis",  0.5, phase ))
					||	MyAxisUpdate.isAxis("XAxis",  0.5, phase)
					||	MyAxisUpdate.isAxis("4thAxis", 0.5, phase);
					
				default: 						return
						Input.GetKey( KeyCode.RightArrow )
					||	( !SaveData.Common.SwapKey && MyAxisUpdate.isAxis( "6thAxis",  0.5, phase ))
					||	MyAxisUpdate.isAxis("XAxis",  0.5, phase)
					||	MyAxisUpdate.isAxis("4thAxis", 0.5, phase);
			}
		}
		/// <summary>
		/// 7thAxis negative means down here. With SwapKey on, the same deflection is read by Submit
		/// instead, and Up's positive 7thAxis goes to Menu.
		/// </summary>
		bool Down(KeyInput.KeyPhase phase=KeyInput.KeyPhase.Default)
		{
			switch(phase)
			{	
				case KeyInput.KeyPhase.Press:	return
						Input.GetKeyDown( KeyCode.DownArrow )
					||	( !SaveData.Common.SwapKey && MyAxisUpdate.isAxis( "7thAxis", -0.5, phase ))
					||	MyAxisUpdate.isAxis("YAxis", -0.5, phase)
					||	MyAxisUpdate.isAxis("5thAxis", -0.5, phase);
					
				case KeyInput.KeyPhase.Release:	return
						Input.GetKeyUp( KeyCode.DownArrow )
					||	( !SaveData.Common.SwapKey && MyAxisUpdate.isAxis( "7thAxis", -0.5, phase ))
					||	MyAxisUpdate.isAxis("YAxis", -0.5, phase)
					||	MyAxisUpdate.isAxis("5thAxis", -0.5, phase);
					
				default: 						return
						Input.GetKey( KeyCode.DownArrow )
					||	( !SaveData.Common.SwapKey && MyAxisUpdate.isAxis( "7thAxis", -0.5, phase ))
					||	MyAxisUpdate.isAxis("YAxis", -0.5, phase)
					||	MyAxisUpdate.isAxis("5thAxis", -0.5, phase);
			}
		}
		bool Up(KeyInput.KeyPhase phase=KeyInput.KeyPhase.Default)
		{
			switch(phase)
			{	
				case KeyInput.KeyPhase.Press:	return
						Input.GetKeyDown( KeyCode.UpArrow )
					||	( !SaveData.Common.SwapKey && MyAxisUpdate.isAxis( "7thAxis",  0.5, phase ))
					||	MyAxisUpdate.isAxis("YAxis", 0.5, phase)
					||	MyAxisUpdate.isAxis("5thAxis", 0.5, phase);
					
				case KeyInput.KeyPhase.Release:	return
						Input.GetKeyUp( KeyCode.UpArrow )
					||	( !SaveData.Common.SwapKey && MyAxisUpdate.isAxis( "7thAxis",  0.5, phase ))
					||	MyAxisUpdate.isAxis("YAxis", 0.5, phase)
					||	MyAxisUpdate.isAxis("5thAxis", 0.5, phase);
					
				default: 						return
						Input.GetKey( KeyCode.UpArrow )
					||	( !SaveData.Common.SwapKey && MyAxisUpdate.isAxis( "7thAxis",  0.5, phase ))
					||	MyAxisUpdate.isAxis("YAxis", 0.5, phase)
					||	MyAxisUpdate.isAxis("5thAxis", 0.5, phase);
			}
		}
		/// <summary>
		/// L1 is accepted from joystick button 4, Right Alt, the A key, the "L1" input button or
		/// 10thAxis above 0.5. R1 below follows the same pattern with button 5, Right Ctrl, S and
		/// 9thAxis.
		/// </summary>
		bool L1(KeyInput.KeyPhase phase=KeyInput.KeyPhase.Default)
		{
			switch(phase)
			{
				case KeyInput.KeyPhase.Press: return
						Input.GetKeyDown( KeyCode.Joystick1Button4 )
					||	Input.GetKeyDown( KeyCode.RightAlt )
					||	Input.GetKeyDown( KeyCode.A )
					||	Input.GetButtonDown("L1")
					||	MyAxisUpdate.isAxis( "10thAxis",  0.5, phase );
				
				case KeyInput.KeyPhase.Release: return
						Input.GetKeyUp( KeyCode.Joystick1Button4 )
					||	Input.GetKeyUp( KeyCode.RightAlt )
					||	Input.GetKeyUp( KeyCode.A )
					||	Input.GetButtonUp("L1")
					||	MyAxisUpdate.isAxis( "10thAxis",  0.5, phase );
				
				default: return
						Input.GetKey( KeyCode.Joystick1Button4 )
					||	Input.GetKey( KeyCode.RightAlt )
					||	Input.GetKey( KeyCode.A )
					||	Input.GetButton("L1")
					||	MyAxisUpdate.isAxis( "10thAxis", 0.5, phase );
			}
		}
		bool R1(KeyInput.KeyPhase phase=KeyInput.KeyPhase.Default)
		{
			switch(phase)
			{
				case KeyInput.KeyPhase.Press: return
						Input.GetKeyDown( KeyCode.Joystick1Button5 )
					||	Input.GetKeyDown( KeyCode.RightControl )
					||	Input.GetKeyDown( KeyCode.S )
					||	Input.GetButtonDown("R1")
					||	MyAxisUpdate.isAxis( "9thAxis",  0.5, phase );
				
				case KeyInput.KeyPhase.Release: return
						Input.GetKeyUp( KeyCode.Joystick1Button5 )
					||	Input.GetKeyUp( KeyCode.RightControl )
					||	Input.GetKeyUp( KeyCode.S )
					||	Input.GetButtonUp("R1")
					||	MyAxisUpdate.isAxis( "9thAxis",  0.5, phase );
				
				default: return
						Input.GetKey( KeyCode.Joystick1Button5 )
					||	Input.GetKey( KeyCode.RightControl )
					||	Input.GetKey( KeyCode.S )
					||	Input.GetButton("R1")
					||	MyAxisUpdate.isAxis( "9thAxis", 0.5, phase );
			}	
		}
		/// <summary>
		/// Static so other code can poll Submit without an instance. With SwapKey on, 7thAxis below
		/// -0.5 counts as Submit while Down ignores it. With SwapKey off, only the listed keys and
		/// the "Submit" button count.
		/// </summary>
		public static bool Submit(KeyInput.KeyPhase phase=KeyInput.KeyPhase.Default)
		{
			KeyCode	alt		 = KeyCode.Joystick1Button0;
			string	altAxis	 = "7thAxis";
			double	altThres = -0.5;
			switch(phase)
			{
				case KeyInput.KeyPhase.Press: return
						Input.GetKeyDown( alt )
					||	Input.GetKeyDown( KeyCode.Space )
					||	Input.GetKeyDown( KeyCode.Return )
					||	Input.GetButtonDown("Submit")
					||	(SaveData.Common.SwapKey && MyAxisUpdate.isAxis( altAxis, altThres, phase ));
				
				case KeyInput.KeyPhase.Release: return
						Input.GetKeyUp( alt )
					||	Input.GetKeyUp( KeyCode.Space )
					||	Input.GetKeyUp( KeyCode.Return )
					||	Input.GetButtonUp("Submit")
					||	(SaveData.Common.SwapKey && MyAxisUpdate.isAxis( altAxis, altThres, phase ));
				
				default: return
						Input.GetKey( alt )
					||	Input.GetKey( KeyCode.Space )
					||	Input.GetKey( KeyCode.Return )
					||	Input.GetButton("Submit")
					||	(SaveData.Common.SwapKey && MyAxisUpdate.isAxis( altAxis, altThres, phase ));
			}
		}
		/// <summary>
		/// The right mouse button also counts as Cancel. In LateUpdate's callback list
		/// MouseRightClick comes first, so a right-button release fires OnMouseRightClick and stops
		/// there. If OnMouseRightClick is null, that entry is skipped and OnCancelKey fires
		/// instead.
		/// </summary>
		public static bool Cancel(KeyInput.KeyPhase phase=KeyInput.KeyPhase.Default)
		{
			string	altAxis	 = "6thAxis";
			double	altThres = 0.5;
			KeyCode	alt		 = KeyCode.Joystick1Button1;
			switch(phase)
			{
				case KeyInput.KeyPhase.Press: return
						Input.GetKeyDown( alt )
					||	Input.GetKeyDown( KeyCode.X )
					||	Input.GetButtonDown("Cancel")
					||	Input.GetMouseButtonDown(1)
					||	(SaveData.Common.SwapKey && MyAxisUpdate.isAxis( altAxis, altThres, phase ));
				
				case KeyInput.KeyPhase.Release: return
						Input.GetKeyUp( alt )
					||	Input.GetKeyUp( KeyCode.X )
					||	Input.GetButtonUp("Cancel")
					||	Input.GetMouseButtonUp(1)
					||	(SaveData.Common.SwapKey && MyAxisUpdate.isAxis( altAxis, altThres, phase ));
				
				default: return
						Input.GetKey( alt )
					||	Input.GetKey( KeyCode.X )
					||	Input.GetButton("Cancel")
					||	Input.GetMouseButton(1)
					||	(SaveData.Common.SwapKey && MyAxisUpdate.isAxis( altAxis, altThres, phase ));
			}
		}
		bool Menu(KeyInput.KeyPhase phase=KeyInput.KeyPhase.Default)
		{
			string altAxis	 = "7thAxis";
			double altThres = 0.5;
			switch(phase)
			{
				case KeyInput.KeyPhase.Press: return
						Input.GetKeyDown( KeyCode.Joystick1Button3 )
					||	Input.GetKeyDown( KeyCode.Z )
					||	Input.GetButtonDown("Menu")
					||	(SaveData.Common.SwapKey && MyAxisUpdate.isAxis( altAxis, altThres, phase ));
				
				case KeyInput.KeyPhase.Release: return
						Input.GetKeyUp( KeyCode.Joystick1Button3 )
					||	Input.GetKeyUp( KeyCode.Z )
					||	Input.GetButtonUp("Menu")
					||	(SaveData.Common.SwapKey && MyAxisUpdate.isAxis( altAxis, altThres, phase ));
				
				default: return
						Input.GetKey( KeyCode.Joystick1Button3 )
					||	Input.GetKey( KeyCode.Z )
					||	Input.GetButton("Menu")
					||	(SaveData.Common.SwapKey && MyAxisUpdate.isAxis( altAxis, altThres, phase ));
			}
		}
		bool Option(KeyInput.KeyPhase phase=KeyInput.KeyPhase.Default)
		{
			string altAxis	 = "6thAxis";
			double altThres = -0.5;
			switch(phase)
			{
				case KeyInput.KeyPhase.Press: return
						Input.GetKeyDown( KeyCode.Joystick1Button2 )
					||	Input.GetKeyDown( KeyCode.C )
					||	Input.GetButtonDown("Option")
					||	(SaveData.Common.SwapKey && MyAxisUpdate.isAxis( altAxis, altThres, phase ));
				
				case KeyInput.KeyPhase.Release: return
						Input.GetKeyUp( KeyCode.Joystick1Button2 )
					||	Input.GetKeyUp( KeyCode.C )
					||	Input.GetButtonUp("Option")
					||	(SaveData.Common.SwapKey && MyAxisUpdate.isAxis( altAxis, altThres, phase ));
				
				default: return
						Input.GetKey( KeyCode.Joystick1Button2 )
					||	Input.GetKey( KeyCode.C )
					||	Input.GetButton("Option")
					||	(SaveData.Common.SwapKey && MyAxisUpdate.isAxis( altAxis, altThres, phase ));
			}
		}
		bool Plus(KeyInput.KeyPhase phase=KeyInput.KeyPhase.Default)
		{
			switch(phase)
			{
				case KeyInput.KeyPhase.Press: return
						Input.GetKeyDown( KeyCode.Joystick1Button7 )
					||	Input.GetKeyDown( KeyCode.V )
					||	Input.GetButtonDown("Plus");
				
				case KeyInput.KeyPhase.Release: return
						Input.GetKeyUp( KeyCode.Joystick1Button7 )
					||	Input.GetKeyUp( KeyCode.V )
					||	Input.GetButtonUp("Plus");
				
				default: return
						Input.GetKey( KeyCode.Joystick1Button7 )
					||	Input.GetKey( KeyCode.V )
					||	Input.GetButton("Plus");
			}
		}
		/// <summary>
		/// Mouse button index 1 is the right button.
		/// </summary>
		bool MouseRightClick(KeyInput.KeyPhase phase=KeyInput.KeyPhase.Default)
		{
			int i = 1;
			switch(phase)
			{
				case KeyInput.KeyPhase.Press: return
					Input.GetMouseButtonDown(i);
				
				case KeyInput.KeyPhase.Release: return
					Input.GetMouseButtonUp(i);
				
				default: return
					Input.GetMouseButton(i);
			}
		}
	/// <summary>
	/// Worked case: hold Down from t=0. repeatInterval has been growing the whole time, so when
	/// repeatCount passes 0.8 s Repeat returns true at once and zeroes repeatInterval. After that
	/// it fires each time more than 0.06 s has built up again.
	/// </summary>
	bool Repeat()
	{
		if( repeatInterval > 0.06f && repeatCount > 0.8f ) { repeatInterval = 0.0f; return true; }
		else return false;
	}
	/// <summary>
	/// Runs in this order: timers, locks, repeat counters, shortcut buttons and key callbacks,
	/// cursor navigation, targetless arrows, repeat-flag reset, touch, mouse, then wheel. A cursor
	/// move or Submit returns early, which skips the touch, mouse and wheel handling for that
	/// frame.
	/// </summary>
	void LateUpdate () 
	{
		// Both timers advance before any early return, so they keep running during scene changes,
		// while disabled and while locked.
		repeatInterval += Time.deltaTime;
		inputWait -= Time.deltaTime;
		
		//シーン変更中の時は処理を行わない
		if( Game.SceneChangeLock ) return;
		//カーソル入力が行われてない(ダイアログ表示中など)
		if( !this.Enabled )
		{
			// While disabled, every shortcut sprite is put back to NormalImage on each frame so
			// none stays drawn as pressed.
			foreach( var b in new Button[]
			{
				ShortcutSubmit,
				ShortcutCancel,
				ShortcutMenu,
				ShortcutOption,
				ShortcutL1,
				ShortcutR1,
				ShortcutPlus,
				ShortcutUp,
				ShortcutDown,
				ShortcutLeft,
				ShortcutRight
			}){
				if( b != null
				&&  b.GetComponent<SpriteRenderer>() != null
				&&  b.NormalImage != null )
				{
					b.GetComponent<SpriteRenderer>().sprite = b.NormalImage;
				}
			}
			return;
		}
		
		//処理が行われてしまうようテロップ表示中
		if( AllLock ) return;
		//次のキー入力まで待ってから処理を行うように設定
		if( inputWait > 0 ) return;
		/*リピート処理用の時間のカウント*/
		//十字キーのどれか一つでも(長く)押されている
		if( Up() || Down() || Left() || Right() ) {
			// Only the time held is summed, not which arrow is held, so switching arrows mid-hold
			// keeps the count going.
			repeatCount += Time.deltaTime;
		}
		//一つも押されていない
		else {
			repeatInterval = 0.0f;
			repeatCount = 0.0f;
		}
		
		
		// ButtonInput gates both the shortcut buttons and the key callbacks below.
		if(ButtonInput	)
		{
			//ボタンのアニメーション処理
			var buttons = new Button[]
			{
				ShortcutSubmit,
				ShortcutCancel,
				ShortcutMenu,
				ShortcutOption,
				ShortcutL1,
				ShortcutR1,
				ShortcutPlus,
				ShortcutUp,
				ShortcutDown,
				ShortcutLeft,
				ShortcutRight
			};
			// Index n here must match index n in buttons; reordering one array without the other
			// binds a button to the wrong key. For each button the checks run Release, then Press,
			// then held, so a release frame fires no press or hold event.
			var keys = new Func<KeyInput.KeyPhase, bool>[]
			{
				Submit,
				Cancel,
				Menu,
				Option,
				L1,
				R1,
				Plus,
				Up,
				Down,
				Left,
				Right
			};
			// After the first shortcut OnClicked in a frame, the remaining buttons still update
			// their sprites but skip all their events. This gives at most one shortcut click per
			// frame, with earlier array entries winning.
			bool goCursorNext = false;
			for( int n = 0; n < buttons.Length; n++ )
			{
				var b = buttons[n];
				if( b == null
				||  b.GetComponent<SpriteRenderer>() == null ){ continue; }
				else
				{
					//ボタン入力受付の準備
					Func<KeyInput.KeyPhase, bool> keyCheck = keys[n];

					//離したとき
					if( keyCheck( KeyPhase.Release ))
					{
						if( b != null )
						{
							//通常画像に戻す
							if( b.NormalImage != null ) b.GetComponent<SpriteRenderer>().sprite = b.NormalImage;
							//クリックイベント
							if( goCursorNext == false && b.OnReleased != null ) b.OnReleased();
							if( goCursorNext == false && b.OnClicked  != null ) 
							{
								b.OnClicked();
								inputWait = INPUT_WAIT;
								goCursorNext = true;
								// A negative SE_Clicked means the button plays no click sound.
								if( b.SE_Clicked >= 0 ){ SoundController.PlaySE_OneShot( b.SE_Clicked ); }
							}
						}
					}
					//押しているとき
					else if( keyCheck( KeyPhase.Press ) )
					{
						//押し込んだ画像に変化
						if( b.PressedImage != null ) b.GetComponent<SpriteRenderer>().sprite = b.PressedImage;
						//押し込みイベント
						if( goCursorNext == false && b.OnPressed  != null ) b.OnPressed();
					}
					else if( keyCheck( KeyPhase.Default ))
					{
						//押し込んだ画像に変化
						if( b.PressedImage != null ) b.GetComponent<SpriteRenderer>().sprite = b.PressedImage;
						//押し込みイベント
						if( goCursorNext == false && b.OnHold != null ) b.OnHold();
					}
				}
			}
			
			//ボタン
			//解除するだけのやつ
			foreach (var t in 
			new List<KeyValuePair<Func<KeyInput.KeyPhase,bool>,Action>>(){
				new KeyValuePair<Func<KeyInput.KeyPhase,bool>,Action>( MouseRightClick,	OnMouseRightClick),
				new KeyValuePair<Func<KeyInput.KeyPhase,bool>,Action>( Submit,			OnSubmitKey	),
				new KeyValuePair<Func<KeyInput.KeyPhase,bool>,Action>(  Cancel,			OnCancelKey	),
				new KeyValuePair<Func<KeyInput.KeyPhase,bool>,Action>(  Menu,			OnMenuKey	),
				new KeyValuePair<Func<KeyInput.KeyPhase,bool>,Action>(  Option,			OnOptionKey	),
				new KeyValuePair<Func<KeyInput.KeyPhase,bool>,Action>(  L1,				OnL1Key		),
				new KeyValuePair<Func<KeyInput.KeyPhase,bool>,Action>(  R1,				OnR1Key		),
				new KeyValuePair<Func<KeyInput.KeyPhase,bool>,Action>(  Plus,			OnPlusKey	),
			})
			{
				// This list runs independently of the shortcut buttons. A single Submit release
				// can fire ShortcutSubmit.OnClicked, OnSubmitKey and the target's OnClicked in the
				// same frame.
				var cond = t.Key;
				var act = t.Value;
				if( cond != null 
				&&  act  != null )
				{
					if( cond( KeyPhase.Release ) )
					{
						act();
						inputWait = INPUT_WAIT;
						break;
					}
				}
			}
		}
		
		//カーソル移動
		if( target != null && CursorInput )
		{
			//上
			if( Up(KeyInput.KeyPhase.Default) && Repeat() || Up(KeyInput.KeyPhase.Press) ){
				// The branch condition reads (held && Repeat()) || pressed, because && binds
				// tighter than ||. Repeat() is only evaluated while held. The neighbour is
				// followed only if it carries a Button; otherwise UpTask runs and target stays
				// put, but SetCursor still re-selects it.
				if(target.GetComponent<Button>() != null){
					Button b = target.GetComponent<Button>();
					if(b.Up != null && b.Up.GetComponent<Button>() != null){
						target = b.Up;
					} else if(b.UpTask != null) {
						b.UpTask();
					}
				}
				SetCursor(target);
				if(OnArrowKeyPress != null) OnArrowKeyPress(KeyInput.Direction.Up);
				repeatFlag = true;
				inputWait = INPUT_WAIT;
				// Returning here skips touch, mouse and wheel handling and the lastMousePosition
				// update for this frame.
				return;
			}
			//右
			else if( Right(KeyInput.KeyPhase.Default) && Repeat() || Right(KeyInput.KeyPhase.Press) ){
				if(target.GetComponent<Button>() != null){
					Button b = target.GetComponent<Button>();
					if(b.Right != null && b.Right.GetComponent<Button>() != null){
						target = b.Right;
					} else if(b.RightTask != null) {
						b.RightTask();
					}
				}
				SetCursor(target);
				if(OnArrowKeyPress != null) OnArrowKeyPress(KeyInput.Direction.Right);
				repeatFlag = true;
				inputWait = INPUT_WAIT;
				return;
			}
			//下
			else if( Down(KeyInput.KeyPhase.Default) && Repeat() || Down(KeyInput.KeyPhase.Press) ){
				if(target.GetComponent<Button>() != null){
					Button b = target.GetComponent<Button>();
					if(b.Down != null && b.Down.GetComponent<Button>() != null){
						target = b.Down;
					} else if(b.DownTask != null) {
						b.DownTask();
					}
				}
				if(OnArrowKeyPress != null) OnArrowKeyPress(KeyInput.Direction.Down);
				SetCursor(target);
				repeatFlag = true;
				inputWait = INPUT_WAIT;
				return;
			}
			//左
			else if( Left(KeyInput.KeyPhase.Default) && Repeat() || Left(KeyInput.KeyPhase.Press) ){
				if(target.GetComponent<Button>() != null){
					Button b = target.GetComponent<Button>();
					if(b.Left != null && b.Left.GetComponent<Button>() != null){
						target = b.Left;
					} else if(b.LeftTask != null) {
						b.LeftTask();
					}
				}
				SetCursor(target);
				if(OnArrowKeyPress != null) OnArrowKeyPress( KeyInput.Direction.Left );
				repeatFlag = true;
				inputWait = INPUT_WAIT;
				return;
			} else if( Submit( KeyInput.KeyPhase.Release ) )
			{
				// Reached only when no arrow moved the cursor this frame. Events fire in this
				// order: OnClicked, OnPressed, OnReleased, SendMessage to ActionTarget,
				// CenterkeyTask. A target without a Button does not return and falls through to
				// the touch and mouse code.
				if(target.GetComponent<Button>() != null)
				{
					Button b = target.GetComponent<Button>();
					if(b.OnClicked != null)
					{
						b.OnClicked();
						if( b.SE_Clicked >= 0 ){ SoundController.PlaySE_OneShot( b.SE_Clicked ); }
					}
					if(b.OnPressed != null) { b.OnPressed(); }
					if(b.OnReleased != null) { b.OnReleased(); }
					if(b.ActionTarget != null) { b.ActionTarget.SendMessage(b.ActionMethod); }
					if(target != null && b.CenterkeyTask != null) {
						b.CenterkeyTask();
					}
					repeatFlag = true;
					inputWait = INPUT_WAIT;
					return;
				}
			} else if( Up(KeyInput.KeyPhase.Release)){
				// The release and hold callbacks are reached only when nothing above fired.
				// Because this is an else-if chain, at most one direction is reported per frame.
				if(OnArrowKeyRelease != null) OnArrowKeyRelease( KeyInput.Direction.Up );
			} else if( Down(KeyInput.KeyPhase.Release)){
				if(OnArrowKeyRelease != null) OnArrowKeyRelease( KeyInput.Direction.Down );
			} else if( Left(KeyInput.KeyPhase.Release)){
				if(OnArrowKeyRelease != null) OnArrowKeyRelease( KeyInput.Direction.Left );
			} else if( Right(KeyInput.KeyPhase.Release)){
				if(OnArrowKeyRelease != null) OnArrowKeyRelease( KeyInput.Direction.Right );
			}
	        else if (Up(KeyInput.KeyPhase.Default))
			{
				if(OnArrowKeyHold != null) OnArrowKeyHold( KeyInput.Direction.Up );
			}
	        else if (Down(KeyInput.KeyPhase.Default))
			{
				if(OnArrowKeyHold != null) OnArrowKeyHold( KeyInput.Direction.Down );
			}
	        else if (Left(KeyInput.KeyPhase.Default))
			{
				if(OnArrowKeyHold != null) OnArrowKeyHold( KeyInput.Direction.Left );
			}
	        else if (Right(KeyInput.KeyPhase.Default))
			{
				if(OnArrowKeyHold != null) OnArrowKeyHold( KeyInput.Direction.Right );
			}
		}
		
		//カーソル移動
		if(CursorInput && target == null)
		{
			// This runs only while no target is set; otherwise the block above alone reports the
			// arrows. It is the path that brings the cursor back: an arrow press restores
			// FirstTarget, which is usually the button that was last focused before a mouse click
			// cleared the cursor.
			var arrows = new Func<KeyInput.KeyPhase, bool>[]{ Up, Down, Left, Right };
			// Unlike the chain above, this loop has no early exit. Two arrows pressed in the same
			// frame each fire OnArrowKeyPress.
			var dirs = new Direction[]{ Direction.Up, Direction.Down, Direction.Left, Direction.Right };
			for(int i = 0; i < 4; i++)
			{
				if( arrows[i]( KeyInput.KeyPhase.Press )
				||( arrows[i]( KeyInput.KeyPhase.Default ) && Repeat()  ) )
				{
					//カーソル位置を表示しておく
					if( FirstTarget != null ) { target = FirstTarget; }
					
					// With FirstTarget null, target stays null and nothing is drawn, but the press
					// is still reported to OnArrowKeyPress.
					if( target != null ) SetCursor(target);
					if(OnArrowKeyPress != null) OnArrowKeyPress(dirs[i]);
					repeatFlag = true;
					inputWait = INPUT_WAIT;
				}
				else if( arrows[i](KeyInput.KeyPhase.Release)){
					if(OnArrowKeyRelease != null) OnArrowKeyRelease(dirs[i]);
				}
		        else if (arrows[i](KeyInput.KeyPhase.Default))
				{
					if(OnArrowKeyHold != null) OnArrowKeyHold(dirs[i]);
				}
			}
		}
		//キーを離したらリピートフラグをfalseにする
		if (Mathf.Abs (Input.GetAxis ("XAxis")) < 0.1 &&
            Mathf.Abs (Input.GetAxis ("YAxis")) < 0.1 &&
            Mathf.Abs (Input.GetAxis ("Submit")) < 0.1 &&
			( SaveData.Common.SwapKey ||
            ( Mathf.Abs (Input.GetAxis ("6thAxis")) < 0.1 &&
            Mathf.Abs (Input.GetAxis ("7thAxis")) < 0.1 )) )
		{
			// When SwapKey is on, 6thAxis and 7thAxis act as buttons, so their values are left out
			// of this rest check.
			repeatFlag = false;
		}


		scrollWait -= Time.deltaTime;
		
		//タッチ
		if(Input.touchCount > 0)
		{
			// Only the first touch is tracked. A new contact restarts the flick origin and the
			// scroll delay.
			if(Input.touches[0].phase == TouchPhase.Began) { firstTouch = Input.touches[0]; scrollWait = 0.05f; }
			// The flick threshold is 150 px scaled to screen width against a 1280 reference. At
			// 1920 px wide it is 150 × 1.5 = 225 px.
			if(Vector2.Distance(Input.touches[0].position, firstTouch.position) > 150 * (Screen.width / 1280f))
			{
				var diff = Input.touches[0].position - firstTouch.position;
				// This value is in degrees. Atan2 returns values in (-180, 180],
				// and the four 90° sectors map it to a direction.
				float angle = 180 / Mathf.PI * Mathf.Atan2(diff.y, diff.x);
				// Worked case: a drag of (100, 200) gives atan2 ≈ 63.4°, which falls in (45, 135],
				// so the direction is Up. A drag of (-100, -10) gives about -174.3°, which is
				// Left.
				var dir = Direction.Neutral;
				if(angle >  -45 && angle <= 45) {
					dir = Direction.Right;
				}
				if(angle >  45 && angle <= 135) {
					dir = Direction.Up;
				}
				if((angle > 135 && angle <= 180) || (angle <= -135 && angle >= -180) ) {
					dir = Direction.Left;
				}
				if(angle > -135 && angle <= -45 ) {
					dir = Direction.Down;
				}
				// After a flick, the origin moves to the current touch, but flickInterval blocks
				// further flicks until every finger lifts.
				if(dir != Direction.Neutral && !flickInterval)
				{
					flickInterval = true;
					firstTouch = Input.touches[0];
					// ExecuteHierarchy walks up from this GameObject and invokes the first
					// IKeyListener it finds. Unlike the OnFlick callback below, this path is not
					// gated by FlickInput.
					ExecuteEvents.ExecuteHierarchy<IKeyListener>(
						gameObject, /*ハンドラを持つGameObject*/
						null,/*ハンドルする人の情報だが今回は使わないのでnullとした*/
						(listener, ev) => listener.OnFlick(dir, 1)
					);
					if(OnFlick != null && FlickInput) OnFlick( dir, 1 );
				}
			}
			// Fires every frame the touch persists once scrollWait has run out, passing the
			// per-frame deltaPosition in screen pixels.
			if(OnScroll != null && scrollWait <= 0 && ScrollInput)
				OnScroll(Input.touches[0].position, Input.touches[0].deltaPosition);
			if(Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled)
			{
				scrollWait = 0;
			}
		} else
		{
			flickInterval = false;
		}
		
		//マウス
		if(Input.GetMouseButtonDown(0))
		{
			// A left press hides the keyboard frame. ClearCursor stores the current target in
			// FirstTarget so arrows can bring it back.
			if( target != null ) ClearCursor();
			
			lastClick = Input.mousePosition;
			// Hits come front-most first. Each Button hit gets OnPressed and isPress set until a
			// Breakable button stops the walk, and non-Button colliders do not stop it.
			var hits = RaycastHitAll();
			if(hits != null && hits.Length > 0)
			foreach(var h in hits) {
				var gob = h.collider.gameObject;
				var b = gob.GetComponent<Button>();
				if(b != null)
				{
					if(b.OnPressed != null && ClickInput) { b.OnPressed(); }
					if(ClickInput) b.isPress = true;
					if(b.PressedImage != null && ClickInput) gob.GetComponent<SpriteRenderer>().sprite = b.PressedImage;
				}
				if(b != null && b.Breakable == true) { break; }
			}
			scrollWait = 0.05f;
		}
		else if( Input.GetMouseButtonUp(0) )
		{
		
			// On release, every Button under the pointer gets OnReleased, whether or not it was
			// the one pressed. Its sprite is reset only when both images are set.
			var hits = RaycastHitAll();
			if(hits != null && hits.Length > 0)
			foreach(var h in hits) {
				var gob = h.collider.gameObject;
				var b = gob.GetComponent<Button>();
				if(b == null) continue;
				{
					if(b.NormalImage != null && b.PressedImage != null) gob.GetComponent<SpriteRenderer>().sprite = b.NormalImage;
					if(b != null && b.OnReleased != null && ClickInput) {
						b.OnReleased();
					}
					//一定の範囲内に離された場合
					if(Vector2.Distance(lastClick, Input.mousePosition) < 45 * (Screen.width / 1280f) && b != null) {
						if(b.OnClicked != null && ClickInput) {
							b.OnClicked();
							if( b.SE_Clicked >= 0 ){ SoundController.PlaySE_OneShot( b.SE_Clicked ); }
						}
						else if(b.OnDoubleClicked != null && ClickInput) {
							// Worked case: the first release at t=2.00 stores 2.00 and a second at
							// t=2.25 differs by 0.25 < 0.3, so OnDoubleClicked fires. Setting -1
							// afterwards means a third quick release starts a new pair instead of
							// firing again.
							if(b.OldClickTime > 0 && Mathf.Abs(Time.time - b.OldClickTime) < 0.3f){
								b.OnDoubleClicked();
								b.OldClickTime = -1f;
								inputWait = INPUT_WAIT;
								break;
							}
							else b.OldClickTime = Time.time;
						}
					}
				}
				if(b != null && b.Breakable == true) { break; }
			}
			scrollWait = 0.0f;
		} else if( Input.GetMouseButton(0) )
		{
			// Holding the button also keeps the keyboard frame hidden. OnHold goes only to buttons
			// that were marked isPress on the press.
			if( target != null ) ClearCursor();
			var hits = RaycastHitAll();
			if(hits != null && hits.Length > 0)
			foreach(var h in hits) {
				Button b = h.collider.gameObject.GetComponent<Button>();
				if( b != null && b.isPress ) { if(b.OnHold != null && ClickInput) { b.OnHold(); }}
				if(b != null && b.Breakable == true) { break; }
			}
			if(OnScroll != null) {
				// The drag delta is in world units, measured between this frame and the last
				// processed one, so it can span two frames after an early return.
				var diff = Camera.main.ScreenToWorldPoint(Input.mousePosition) 
							- Camera.main.ScreenToWorldPoint(lastMousePosition);
				if(scrollWait <= 0 && ScrollInput) OnScroll( Camera.main.ScreenToWorldPoint(Input.mousePosition), diff);
			}
		}
		lastMousePosition = Input.mousePosition;
		// The wheel must pass 0.1 in magnitude. OnMouseWheel takes precedence; otherwise OnScroll
		// gets a zero position and a vertical delta of wheel × 10, so 0.2 becomes (0, 2).
		if(Mathf.Abs( Input.GetAxis("Mouse ScrollWheel") ) > 0.1f) {
			if(OnMouseWheel != null && ScrollInput) OnMouseWheel(  Input.GetAxis("Mouse ScrollWheel") );
			else if(OnScroll != null && ScrollInput) OnScroll( new Vector2(0,0), new Vector2(0, Input.GetAxis("Mouse ScrollWheel") * 10 ));
		}


	}

	/// <summary>
	/// Finds every 2D collider under the mouse. Results are sorted by sorting layer draw order
	/// descending, then by sortingOrder descending, then by z ascending, so the first hit is treated
	/// as the front-most. Callers rely on this order when they stop early at a Breakable button.
	/// </summary>
	RaycastHit2D[] RaycastHitAll()
	{
		// A zero direction makes RaycastAll return every 2D collider overlapping the mouse's world
		// point, with no movement along a ray.
		RaycastHit2D[] hits = Physics2D.RaycastAll((Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
		System.Array.Sort(hits, new System.Comparison<RaycastHit2D>((x, y) =>
		{
			var rx = x.collider.GetComponent<Renderer>();
			var ry = y.collider.GetComponent<Renderer>();
			// A pair where either collider lacks a Renderer compares as equal, so its relative
			// order is left to the sort.
			if(rx == null || ry == null) return 0;
			else if(x.collider.gameObject == y.collider.gameObject) return 0;
			if(rx.sortingLayerID != ry.sortingLayerID){
				// The difference of the layers' order values puts the layer drawn later, which is
				// on top, first.
				return SortingLayer.GetLayerValueFromID(ry.sortingLayerID) - SortingLayer.GetLayerValueFromID(rx.sortingLayerID);
			}
			if(rx.sortingOrder != ry.sortingOrder){
				return ry.sortingOrder - rx.sortingOrder;
			}
			if(y.transform.position.z <  x.transform.position.z){
				return 1;
			}
			else if(y.transform.position.z >  x.transform.position.z) return -1;
			else return 0;
		}));
		return hits;
	}
	
	/// <summary>
	/// Hides the frame and drops keyboard focus, remembering the old target in FirstTarget. If
	/// nextTarget is given, it becomes both target and FirstTarget, but the corners stay hidden
	/// until SetCursor is called.
	/// </summary>
	public void ClearCursor(GameObject nextTarget=null)
	{
		if(TL != null) TL.RestoreInitialPos();
		if(BL != null) BL.RestoreInitialPos();
		if(TR != null) TR.RestoreInitialPos();
		if(BR != null) BR.RestoreInitialPos();
		if(keepSelect == false && selectedButton != null) selectedButton.UnSelect();
		if(TL != null) {TL.RestoreInitialPos(); TL.gameObject.SetActive(false);}
		if(BL != null) {BL.RestoreInitialPos(); BL.gameObject.SetActive(false);}
		if(TR != null) {TR.RestoreInitialPos(); TR.gameObject.SetActive(false);}
		if(BR != null) {BR.RestoreInitialPos(); BR.gameObject.SetActive(false);}
		
		// FirstTarget must be saved before target is nulled; otherwise arrow keys have nothing to
		// restore.
		if( target != null ) FirstTarget = target;
		
		target = null;
		if( nextTarget != null ) { FirstTarget = nextTarget; target = nextTarget; }
	}
	
	/// <summary>
	/// Worked case: obj at (10, 5) with bounds 4×2 and CursorInsidePos (0.5, 0.25) gives dx = -1.5
	/// and dy = 0.75. The corners land at TL (8.5, 5.75), BL (8.5, 4.25), TR (11.5, 5.75) and BR
	/// (11.5, 4.25), each keeping its own z. obj needs a Renderer whenever the corners exist.
	/// </summary>
	public void SetCursor(GameObject obj, bool playSound=true, bool changeScale=false)
	{
		if(obj == null) return;
		if(selectedButton != null && selectedButton.gameObject != obj) selectedButton.UnSelect();
		var bt = obj.GetComponent<Button>();
		Vector2 insidePos = Vector2.zero;
		if(bt != null)
		{
			bt.Select(playSound);
			selectedButton = bt;
			insidePos = bt.CursorInsidePos;
		}
		target = obj;
				
		if(TL != null && BL != null && TR != null && BR != null)
		{
			TL.gameObject.SetActive(true);
			BL.gameObject.SetActive(true);
			TR.gameObject.SetActive(true);
			BR.gameObject.SetActive(true);
			
			float size_x = obj.GetComponent<Renderer>().bounds.size.x;
			float size_y = obj.GetComponent<Renderer>().bounds.size.y;
			float dx = -size_x/2 + insidePos.x;
			float sx = -dx;
			float dy = size_y/2 - insidePos.y;
			float sy = -dy;
			float dx_p = obj.transform.position.x+dx;
			float sx_p = obj.transform.position.x+sx;
			float dy_p = obj.transform.position.y+dy;
			float sy_p = obj.transform.position.y+sy;
			
			Vector3 tl_p	= TL.transform.position;
			Vector3 bl_p	= BL.transform.position;
			Vector3 tr_p	= TR.transform.position;
			Vector3 br_p	= BR.transform.position;
			
			tl_p.x = dx_p;
			tl_p.y = dy_p;
			bl_p.x = dx_p;
			bl_p.y = sy_p;
			tr_p.x = sx_p;
			tr_p.y = dy_p;
			br_p.x = sx_p;
			br_p.y = sy_p;
			
			TL.transform.position = tl_p;
			BL.transform.position = bl_p;
			TR.transform.position = tr_p;
			BR.transform.position = br_p;
			
			target = obj;
			
			if(changeScale) {
				// The corners end up as children of obj, so they follow it but are no longer under
				// Cursor. Cursor.SetActive and DisableInputFunction then stop affecting them.
				TL.transform.SetParent(gameObject.transform);
				BL.transform.SetParent(gameObject.transform);
				TR.transform.SetParent(gameObject.transform);
				BR.transform.SetParent(gameObject.transform);
				
				Vector3 objScale = obj.transform.lossyScale;
				TL.transform.localScale = objScale;
				BL.transform.localScale = objScale;
				TR.transform.localScale = objScale;
				BR.transform.localScale = objScale;
				
				TL.transform.SetParent(obj.transform);
				BL.transform.SetParent(obj.transform);
				TR.transform.SetParent(obj.transform);
				BR.transform.SetParent(obj.transform);
			}
		}
	}
	
	//ボタンを現在のポジションから上下左右を自動でOrder付ける
	//x,yはその方向を優先的にするか ex.(2,0)の場合右への移動を少し離れてても優先する
	public static void SetAutoOrder(Button[] list=null, float xWeight=1, float yWeight=1, float xMax=float.MaxValue, float yMax=float.MaxValue)
	{
		//Array All Find
		if(list == null) list = GameObject.FindObjectsOfType<Button>();
		
		// Every link is cleared first, so a button with no candidate in a direction ends up with a
		// null link. A null list is filled from FindObjectsOfType, which returns only active
		// Buttons.
		foreach(var l in list)
		{
			l.Right = null;
			l.Left = null;
			l.Up = null;
			l.Down = null;
		}
		foreach(Button l in list) {
			Button leftButton = null;
			Button rightButton = null;
			Button downButton = null;
			Button upButton = null;
			// This compares every ordered pair of buttons. Candidates are picked by X/Y but ranked
			// by getMLength on transform positions, and ties keep the earlier candidate because
			// the test is strict. Worked case with weights 1 and 1: right candidates at offsets
			// (+3, 0) and (+1, +1) cost 3 and 2, so the second wins.
			foreach(Button e in list) {
				// e lies to the right of l (larger X) within yMax vertically. It is collected in
				// rightButton, which is later stored as l.Right.
				if(l.X < e.X && Math.Abs(l.Y - e.Y) < yMax) {
					if(rightButton == null) {
						rightButton = e;
					} else if( getMLength( l.gameObject, e.gameObject, xWeight, yWeight ) < getMLength( l.gameObject, rightButton.gameObject, xWeight, yWeight ) )
					{
						rightButton = e;
					}
				}
				if(l.X > e.X && Math.Abs(l.Y - e.Y) < yMax) {
					if(leftButton == null) {
						leftButton = e;
					} else if( getMLength( l.gameObject, e.gameObject, xWeight, yWeight ) < getMLength( l.gameObject, leftButton.gameObject, xWeight, yWeight ) )
					{
						leftButton = e;
					}
				}
				// e has a smaller Y than l and is collected in downButton, which is assigned to
				// l.Down. The same applies to upButton and l.Up.
				if(l.Y > e.Y && Math.Abs(l.X - e.X) < xMax) {
					if(downButton == null) {
						downButton = e;
					} else if( getMLength( l.gameObject, e.gameObject, xWeight, yWeight ) < getMLength( l.gameObject, downButton.gameObject, xWeight, yWeight ) )
					{
						downButton = e;
					}
				}
				if(l.Y < e.Y && Math.Abs(l.X - e.X) < xMax) {
					if(upButton == null) {
						upButton = e;
					} else if( getMLength( l.gameObject, e.gameObject, xWeight, yWeight ) < getMLength( l.gameObject, upButton.gameObject, xWeight, yWeight ) )
					{
						upButton = e;
					}
				}
			}
			if(upButton != null)
			l.Up = upButton.gameObject;
			
			if(downButton != null)
			l.Down = downButton.gameObject;
			
			if(leftButton != null)
			l.Left = leftButton.gameObject;
			
			if(rightButton != null)
			l.Right = rightButton.gameObject;
		}
	}
	/// <summary>
	/// Weighted Manhattan distance between the two transforms, for example |dx|×2 + |dy|×1 when
	/// xWeight is 2. A null argument returns float.MaxValue.
	/// </summary>
	static double getMLength(GameObject b, GameObject t, float xWeight, float yWeight)
	{
		if( b == null || t == null ){ return float.MaxValue; }
		else return (	Mathf.Abs (b.transform.position.x - t.transform.position.x) * xWeight+
			Mathf.Abs (b.transform.position.y - t.transform.position.y) * yWeight); 
	}
	
	/// <summary>
	/// Links buttons by array order only, ignoring positions: the next index becomes Down or Right.
	/// Worked case: [A, B, C] with Down and loop gives A↓B, B↓C, C↓A and A↑C. The loop option
	/// indexes list[0], so the list must not be empty.
	/// </summary>
	public static void SetStraightOrder(Button[] list, Direction d, bool loop=false) {
		foreach(var l in list)
		{
			l.Right = null;
			l.Left = null;
			l.Up = null;
			l.Down = null;
		}
		for(int l = 0; l < list.Length; l++) {
			if(d == Direction.Down || d == Direction.Up) {
				if(l < list.Length - 1) {
					list[l].Down = list[l+1].gameObject;
				}
				if(l > 0) {
					list[l].Up = list[l-1].gameObject;
				}
			}
			else if(d == Direction.Left || d == Direction.Right) {
				if(l < list.Length - 1) {
					list[l].Right = list[l+1].gameObject;
				}
				if(l > 0) {
					list[l].Left = list[l-1].gameObject;
				}
			}
		}
		if(loop) {
			if(d == Direction.Down || d == Direction.Up) {
			    list[0].Up = list[list.Length-1].gameObject;
				list[list.Length-1].Down = list[0].gameObject;
			}
			else if(d == Direction.Left || d == Direction.Right) {
			    list[0].Left = list[list.Length-1].gameObject;
				list[list.Length-1].Right = list[0].gameObject;
			}
		}
	}
	
	/// <summary>
	/// Fills only missing opposite links and never overwrites an existing one. If A.Right is B and
	/// B.Left is null, B.Left becomes A. Every linked object must carry a Button.
	/// </summary>
	public static void SetReverseOrder(Button[] list)
	{
		foreach(Button l in list) {
			if(l.Right != null && l.Right.GetComponent<Button>().Left == null)
				l.Right.GetComponent<Button>().Left = l.gameObject;
			if(l.Down != null && l.Down.GetComponent<Button>().Up == null)
				l.Down.GetComponent<Button>().Up = l.gameObject;
			if(l.Left != null && l.Left.GetComponent<Button>().Right == null)
				l.Left.GetComponent<Button>().Right = l.gameObject;
			if(l.Up != null && l.Up.GetComponent<Button>().Down == null)
				l.Up.GetComponent<Button>().Down = l.gameObject;
		}
	}
	
	public void Remove() {
	}
	
	void OnDestroy() {
		Remove();
	}
	
	/// <summary>
	/// Applies only when all four corners exist; otherwise nothing changes.
	/// </summary>
	public void SetLayer(string layerName, int layerId) {
		if(TL != null && BL != null && TR != null && BR != null) {
			TL.GetComponent<Renderer>().sortingOrder = layerId;
			TL.GetComponent<Renderer>().sortingLayerName = layerName;
			BL.GetComponent<Renderer>().sortingOrder = layerId;
			BL.GetComponent<Renderer>().sortingLayerName = layerName;
			TR.GetComponent<Renderer>().sortingOrder = layerId;
			TR.GetComponent<Renderer>().sortingLayerName = layerName;
			BR.GetComponent<Renderer>().sortingOrder = layerId;
			BR.GetComponent<Renderer>().sortingLayerName = layerName;
		}
	}
	
	/// <summary>
	/// Enabled stays true, so LateUpdate keeps running. The flick notification to IKeyListener and
	/// the cursor clear on mouse press still happen. OnEnable reactivates Cursor but leaves these
	/// flags false.
	/// </summary>
	public void DisableInputFunction()
	{
		CursorInput = false;
		ButtonInput = false;
		FlickInput = false;
		ClickInput = false;
		ScrollInput = false;
		if( Cursor != null ) Cursor.SetActive(false);
	}
	
	/// <summary>
	/// Resetting lastMousePosition keeps the first drag after re-enabling from measuring against a
	/// stale position.
	/// </summary>
	void OnEnable()
	{
		if(Cursor != null) Cursor.SetActive(true);
		lastMousePosition = Input.mousePosition;
	}
	
	void OnDisable()
	{
		if(Cursor != null) Cursor.SetActive(false);
	}
	
	/// <summary>
	/// Instances come from Unity as a component; the private constructor stops other classes from
	/// writing new KeyInput().
	/// </summary>
	private KeyInput(){}
	//入力フェーズ
	public enum KeyPhase
	{
		/// <summary>
		/// Default means held (GetKey), Press means down this frame and Release means up this
		/// frame. Empty has no case of its own in any checker, so it behaves like Default.
		/// </summary>
		Default,
		Press,
		Release,
		Empty
	}
	public enum Direction
	{
		/// <summary>
		/// Neutral stands for "no direction"; flick classification starts from it.
		/// </summary>
		Neutral,
		Up,
		Down,
		Left,
		Right
	}
}
