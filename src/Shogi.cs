/*
 * Shows a shogi position and replays a move record on it. Awake fills the shared piece-image
 * table. CreateShogi builds the board, the mask and the 81 cell anchors, and LoadBoard then reads
 * the start position, both hands and the move log, so CreateShogi has to run before LoadBoard.
 * ShogiTurn rebuilds a position by replaying, from the defaults, every logged move that
 * FindTurnList collects for a turn key. It then redraws through SetKoma and SetHand, and can
 * animate the last move through the MoveAnimationCall state machine. ShogiSelect, ShogiCursor,
 * ShogiBlink and ShogiZoom add branch buttons, move highlights, a blinking cell and zoom on top of
 * that state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class Shogi : MonoBehaviour {
	/// <summary>
	/// Base value passed to Game.NewSprite; the offsets +1 (cursors), +2 (pieces), +3 (hand counts)
	/// and +5 (move number) keep these layers apart.
	/// </summary>
	const int PRI = 50;

	GameObject ShogiBoard;
	GameObject ShogiMask;
	GameObject ShogiHand;
	GameObject BlinkObject;
	GameObject TeObject;

	/// <summary>
	/// Board arrays are indexed [x, y]: x 0 is the leftmost column (file 9) and y 0 is the top row
	/// (rank 1). Each cell holds a piece id, and ids with no KomaImage entry draw nothing.
	/// </summary>
	int[,] DefaultBoard = new int[9, 9];
	/// <summary>
	/// Static, so the piece-id-to-image table is loaded once and shared by every instance.
	/// </summary>
	public static Dictionary<int, string> KomaImage = new Dictionary<int, string>();
	
	/// <summary>
	/// Seven slots per hand; slot j holds player piece id j+1 or opponent piece id j+21, so both
	/// map through (id-1)%10.
	/// </summary>
	int[] PlHand = new int[7];
	int[] OpHand = new int[7];
	/// <summary>
	/// Start-of-record copies that ShogiTurn restores before every replay.
	/// </summary>
	int[] DefaultPlHand = new int[7];
	int[] DefaultOpHand = new int[7];
	int[,] CurrentBoard = new int[9, 9];
	/// <summary>
	/// Keyed by the log's turn string, a number optionally followed by "_"-separated branch parts
	/// such as "12_2"; Add in LoadBoard throws on a repeated key.
	/// </summary>
	Dictionary<string, Log> Kifu = new Dictionary<string, Log>();
	public struct Log {
		public string Turn;
		public string Label;
		public int FromX;
		public int FromY;
		public int ToX;
		public int ToY;
		public int Kid;
	}
	SpriteBase[,] KomaSprite = new SpriteBase[9, 9];
	/// <summary>
	/// One empty anchor per cell, parented to this transform so it follows ShogiZoom's scale and
	/// position.
	/// </summary>
	Transform[,] KomaPosition = new Transform[9, 9];

	List<Button> SelectButton = new List<Button>();
	List<SpriteBase> CursorList = new List<SpriteBase>();

	//移動アニメーション用
	GameObject animationTarget;
	Vector2 animationFrom,animationTo;
	Action animationCallback;
	/// <summary>
	/// Current MoveAnimationCall stage; because these fields are shared, only one animation can run
	/// at a time.
	/// </summary>
	string animationMode = "";

	void Awake() {
		//駒情報のロード
		if (KomaImage.Count == 0) {
			// "@@" lines switch section, BOARD lines are skipped and each KOMA line is "id,image".
			var lines = Resources.Load<TextAsset> ("script/shogikomadef").text.Split (new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);
			var section = "";
			for (int i = 0; i < lines.Length; i++) {
				var s = lines[i].Trim ();
				if (s.StartsWith ("@@")) {
					section = s.Substring (2);
					continue;
				}
				if (section == "BOARD")
					continue;
				if (section == "KOMA") {
					var data = Script.SplitCSV (s);
					KomaImage [int.Parse (data [0])] = data [1];
				}
			}
		}
	}

	/// <summary>
	/// The mask and the hand container are not children of this object, so they are destroyed here
	/// explicitly.
	/// </summary>
	void OnDestroy() {
		if (ShogiMask!=null)
			Destroy(ShogiMask);
		if (ShogiHand!=null)
			Destroy(ShogiHand);
	}


	void Update() {
	}
	//盤面と棋譜の読み込み
	public void LoadBoard(string file) {
		// An empty file name removes this board object entirely.
		if (file=="") {
			Destroy(gameObject);
			return;
		}
		//ファイルの読み込み
		TextAsset v = Resources.Load<TextAsset>("script/kifu/"+file);
		string[] lines = v.text.Split(new[] {"\r\n", "\n", "\r"}, System.StringSplitOptions.None);

		string section = "";
		int boardRow = 0;
		int stockRow = 0;
		for (int i=0; i<lines.Length; i++) {
			string s = lines[i].Trim();
			if (s.Length == 0 || s.StartsWith("//"))
				continue;
			//セクションの取得
			if (s.StartsWith("@@")) {
				section = s.Substring(2);
				continue;
			}
			if (section == "BOARD") {
				string[] cols = Script.SplitCSV(s);
				for (int j=0; j<9; j++) {
					DefaultBoard[j,boardRow] = Convert.ToInt32(cols[j]);
				}
				boardRow++;
				continue;
			}
			if (section == "STOCK") {
				string[] cols = Script.SplitCSV(s);
				for (int j=0; j<7; j++) {
					// The first STOCK line is the opponent's hand and the second is the player's;
					// any later lines are ignored.
					if (stockRow==0)
						OpHand[j]= int.Parse(cols[j]);
					if (stockRow==1)
						PlHand[j]= int.Parse(cols[j]);
				}
				stockRow++;
				continue;
			}
			if (section == "LOG") {
				string[] cols = Script.SplitCSV(s);
				Log l;
				l.Turn = cols[0];
				l.Label = cols[1];
				// Log coordinates are in notation: the file counts from the right, so x = 9 -
				// file, and y = rank - 1; "0" marks a drop and becomes -1. Example: file 7, rank 6
				// gives (2, 5).
				l.FromX = cols[2]=="0"?-1:9-int.Parse(cols[2]);
				l.FromY = cols[3]=="0"?-1:int.Parse(cols[3])-1;
				l.ToX = cols[4]=="0"?-1:9-int.Parse(cols[4]);
				l.ToY = cols[5]=="0"?-1:int.Parse(cols[5])-1;                      
				l.Kid = int.Parse(cols[6]);
				Kifu.Add(l.Turn, l);
				continue;
			}
		}
		Array.Copy(OpHand, DefaultOpHand, DefaultOpHand.Length);
		Array.Copy(PlHand, DefaultPlHand, DefaultPlHand.Length);
		// CurrentBoard shares the DefaultBoard array until ShogiTurn assigns a fresh one.
		CurrentBoard = DefaultBoard;
		SetKoma(DefaultBoard);
		SetHand();
	}
	//ボードの表示
	public void CreateShogi() {
		SpriteBase SB = Game.NewSprite (405, 0, "shogi/chessboard01", PRI);
		SB.Scale (new Vector3(0.5f, 0.5f));
		SB.GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
		transform.position = SB.transform.position;
		SB.transform.parent = transform;
		// The mask uses the board's own sprite, so masked pieces pushed past the board edge by
		// zoom are clipped.
		SpriteMask SM = Game.NewGameObject("ShogiMask").AddComponent<SpriteMask>();
		SM.sprite = SB.GetComponent<SpriteRenderer> ().sprite;
		SM.transform.localScale = SB.transform.localScale;
		SM.transform.position = SB.transform.position;
		ShogiMask = SM.gameObject;
		for (int y=0; y<9; y++) {
			for (int x=0; x<9; x++) {
				// This temporary sprite only supplies the world position of the cell; the position
				// is copied into an anchor and the sprite is destroyed.
				SpriteBase S = Game.NewSprite (429+x*47, 24+y*47, KomaImage[1], PRI+2);
				S.Scale (new Vector3(0.5f, 0.5f));
				var go = new GameObject("shogipos_"+x.ToString()+"_"+y.ToString());
				go.transform.position = S.transform.position;
				KomaPosition[x,y] = go.transform;
				go.transform.parent = transform;
				Destroy (S.gameObject);
			}
		}
		SetHand ();
	}
	//持ち駒の表示
	public void SetHand() {
		// Rebuilt from scratch on every call, so old count sprites never stack up.
		if (ShogiHand!=null)
			Destroy(ShogiHand);
		ShogiHand = Game.NewGameObject ("ShogiHand");
		SpriteBase SB = Game.NewSprite (310, 0, "shogi/chessboard02", PRI);
		SB.Scale (new Vector3(0.5f, 0.5f));
		SB.transform.parent = ShogiHand.transform;
		SpriteBase SB2 = Game.NewSprite (880, 90, "shogi/chessboard03", PRI);
		SB2.Scale (new Vector3(0.5f, 0.5f));
		SB2.transform.parent = ShogiHand.transform;
		
		for (int i=0; i<7; i++) {
			if (OpHand[i]>=1) {
				SpriteBase SC = Game.NewSprite (322, 29+47*i, KomaImage[i+21], PRI+2);
				SC.Scale (0.5f);
				SC.transform.parent = ShogiHand.transform;
				// The count frame is count-1, so a single piece shows frame 0.
				SpriteBase SC2 = Game.NewSplitSprite (368, 41+47*i, "shogi/mochi_no", PRI+3, 10, 2, OpHand[i]-1);
				SC2.Scale (0.5f);
				SC2.transform.parent = ShogiHand.transform;
			}
		}
		for (int i=0; i<7; i++) {
			// The player stand is listed in reverse: row i shows slot 6-i with piece id 7-i.
			if (PlHand[7-i-1]>=1) {
				SpriteBase SC = Game.NewSprite (892, 119+47*i, KomaImage[7-i], PRI+2);
				SC.Scale (0.5f);
				SC.transform.parent = ShogiHand.transform;
				SpriteBase SC2 = Game.NewSplitSprite (938, 131+47*i, "shogi/mochi_no", PRI+3, 10, 2, PlHand[7-i-1]-1);
				SC2.Scale (0.5f);
				SC2.transform.parent = ShogiHand.transform;
			}
		}
	}
	//盤面に駒を表示する
	public void SetKoma(int[,] board) {
		for (int y=0; y<9; y++) {
			for (int x=0; x<9; x++) {
				// Every call first destroys the old sprites, then redraws the whole board from the
				// array passed in.
				if (KomaSprite[x,y]!=null) {
					Destroy(KomaSprite[x,y].gameObject);
					KomaSprite[x,y] = null;
				}
				int p = board[x, y];
				if (KomaImage.ContainsKey(p)) {
					string koma = KomaImage[p];
					SpriteBase S = Game.NewSprite (429+x*47, 24+y*47, koma, PRI+2);
					S.transform.parent = transform;
					KomaSprite[x,y] = S;
					S.GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
					S.Scale (new Vector3(0.5f, 0.5f));
					S.transform.position = KomaPosition[x,y].position;
				}
			}
		}
	}
	//駒の移動アニメーション
	public void MoveAnimation(SpriteBase obj, int[] from, int[] to, Action callback) {
		// With no sprite at the origin, the callback never runs.
		if (obj==null) {
			Debug.Log("移動元には駒がありません/"+from[0]+","+from[1]);
			return;
		}
		animationTarget = obj.gameObject;
		animationTo = KomaPosition[to[0],to[1]].position;
		animationFrom = KomaPosition[from[0],from[1]].position;
		animationCallback = callback;
		MoveAnimationCall();
	}
	/// <summary>
	/// iTween's oncomplete calls this method back by name on this object, so the name must stay. ""
	/// pops the piece (Z one lower, scale ×1.2 in 0.03 s). "LARGE" moves it to the target at speed
	/// 1000 after 0.21 s. "MOVE" shrinks it back after 0.21 s. "SMALL" resets the mode, runs the
	/// callback, restores Z and plays sound 2.
	/// </summary>
	public void MoveAnimationCall() {
		Debug.Log ("MoveAnimation"+animationMode);
		if (animationMode=="SMALL") {
			animationMode = "";
			animationCallback();
			GameExtention.SetZ(animationTarget, GameExtention.Z(animationTarget)+1);
			SoundController.PlaySE(2);
			return;
		}
		if (animationMode=="") {
			GameExtention.SetZ(animationTarget, GameExtention.Z(animationTarget)-1);
			iTween.ScaleTo(animationTarget,iTween.Hash("scale",animationTarget.transform.localScale*1.2f,"time",0.03f,"oncomplete","MoveAnimationCall","oncompletetarget",gameObject));
			animationMode = "LARGE";
			return;
		}
		if (animationMode=="LARGE") {
			iTween.MoveTo(animationTarget, iTween.Hash("x",animationTo.x,"y",animationTo.y,"delay",0.21,"speed",1000f,"oncomplete","MoveAnimationCall","oncompletetarget",gameObject));
			animationMode = "MOVE";
			return;
		}
		if (animationMode=="MOVE") {
			iTween.ScaleTo(animationTarget,iTween.Hash("scale",animationTarget.transform.localScale/1.2f,"delay",0.21,"time",0.03f,"oncomplete","MoveAnimationCall","oncompletetarget",gameObject));
			animationMode = "SMALL";
			return;
		}
	}
	//ズーム表示
	public void ShogiZoom(float zoom, int x, int y) {
		// A zoom of 0 or less leaves the view unchanged.
		if (zoom>0) {
			// The file becomes a 1-based column from the left, and the position is reset before
			// translating so repeated zooms don't add up. Example: zoom 2, file 3, rank 2 gives x
			// 7 and a shift of (-188, -282); file 5, rank 5 gives no shift.
			x = 9- (x-1);
			SetKoma(CurrentBoard);
			transform.localScale = new Vector3(zoom, zoom, 1);
			transform.position = ShogiMask.transform.position;
			gameObject.transform.Translate (new Vector3((5-x)*47*zoom, (y-5)*47*zoom));
		}
	}
	//盤面と持ち駒を移動させる（アニメーション有り）
	public void ShogiTurn(string tl, int animation=1, int te=-1) {
		List<Log> kifu = FindTurnList(tl);
		int[,] board = new int[9,9];
		int[,] prevBoard = new int[9,9];
		Array.Copy(DefaultOpHand, OpHand, DefaultOpHand.Length);
		Array.Copy(DefaultPlHand, PlHand, DefaultPlHand.Length);
		// Array.Copy copies all 81 cells, so these working boards are independent of DefaultBoard.
		Array.Copy(DefaultBoard, board, DefaultBoard.Length);
		Array.Copy(DefaultBoard, prevBoard, DefaultBoard.Length);
		// Turn "0" shows the start position and leaves the move number unchanged.
		if (tl=="0") {
			SetKoma(DefaultBoard);
			SetHand ();
			return;
		}
		if (kifu.Count==0)
			return;
		for (int i=0; i<kifu.Count; i++) {
			Log l = kifu[i];
			int p = board[l.ToX, l.ToY];
			//手駒の更新
			if (p!=0 && p%10<=7) {
				if (p>20) PlHand[(p-1)%10]++;
				else OpHand[(p-1)%10]++;
			}
			//盤面の更新
			if (l.FromX== -1 || l.FromY== -1) {
				if (l.Kid>20) OpHand[(l.Kid-1)%10]--;
				else PlHand[(l.Kid-1)%10]--;
				board[l.ToX, l.ToY] = l.Kid;
			} else {
				// A Kid of 0 moves the piece unchanged; any other Kid replaces it on the target.
				if (l.Kid==0)
					board[l.ToX, l.ToY] = board[l.FromX, l.FromY];
				else 
					board[l.ToX, l.ToY] = l.Kid;
				board[l.FromX, l.FromY] = 0;
			}
			// prevBoard keeps the position before the last move, so the animation can start from it.
			// With a single move it stays at the start position.
			if (i==kifu.Count-2)
				Array.Copy(board, prevBoard, board.Length);
		}
		CurrentBoard = board;
		//animation
		if (animation==0) {
			SetKoma (CurrentBoard);
			SetHand();
		} else {
			SetKoma(prevBoard);
			Log lastMove = kifu[kifu.Count-1];
			// For a drop, the final board is drawn first, so the piece already sits on its cell
			// and is only popped in place.
			if (lastMove.FromX<0 || lastMove.FromY<0) {
				SetHand();
				//手駒からの表示の場合は表示をずらしてからアニメーション
				SetKoma(CurrentBoard);
				MoveAnimation(KomaSprite[lastMove.ToX, lastMove.ToY], new[]{lastMove.ToX, lastMove.ToY}, new[]{lastMove.ToX, lastMove.ToY}, () => {
					SetHand ();
					SetKoma (CurrentBoard);
				});
			} else {
				// A board move slides the origin sprite to the target; the hand is redrawn only in
				// the callback, so a capture appears in hand after the slide.
				MoveAnimation(KomaSprite[lastMove.FromX, lastMove.FromY], new[]{lastMove.FromX, lastMove.FromY}, new[]{lastMove.ToX, lastMove.ToY}, () => {
					SetKoma (CurrentBoard);
					SetHand();
				});
			}
		}
		// Without te, the move number is the part before the first "_", so "12_2" shows 12.
		if (te==-1) {
			string[] parts = tl.Split('_');
			ShogiTe (int.Parse(parts[0]));
		} else {
			ShogiTe (te);
		}
	}

	//棋譜からテクスチャ名と移動元・移動先の値に変換
	public List<Log> FindTurnList(string tl) {
		// Example with keys "1", "2" and "3_2": for "3_2" it tries "3_2", "2_2", "1_2" and "0_2",
		// then strips the suffix and tries "3", "2", "1" and "0". It collects "3_2", "2" and "1",
		// and reversing gives 1, 2, 3_2. A number present at more than one level is collected once
		// per level.
		if (!Kifu.ContainsKey(tl)) {
			return new List<Log>();
		}
		List<Log> res = new List<Log>();
		string[] parts = tl.Split('_');
		int turnnum = int.Parse(parts[0]);
		string suffix;
		if (parts.Length>1) {
			suffix = "_"+String.Join("_", parts, 1, parts.Length-1);
		} else {
			suffix = "";
		}
		int turn = turnnum;
		while (true) {
			string turnKey = turn.ToString()+suffix;
			if (Kifu.ContainsKey(turnKey))
				res.Add(Kifu[turnKey]);
			// Turn 0 is still looked up before moving to the next suffix level.
			if (turn<1) {
				//_で繋げられた文字を逆順に削ってturnもリセット
				if (suffix.Contains("_")) {
					// Removes the last "_part", so "_2_1" becomes "_2".
					suffix = Regex.Replace(suffix,"_[^_]+?$", string.Empty);
					turn = turnnum;
				} else {
					break;
				}
			} else {
				turn--;
			}
		}
		res.Reverse();
		return res;
	}

	/// <summary>
	/// Gaps among tl_1 to tl_4 are skipped, so the index handed to a is the position among the
	/// branches found: with only tl_1 and tl_3, the indices are 0 and 1.
	/// </summary>
	public void ShogiSelect(string tl, KeyInput k, Action<int> a) {
		SelectButton.Clear();
		var kifu = new List<Log>();
		for (int i=1; i<=4; i++) {
			if (Kifu.ContainsKey(tl+"_"+i))
				kifu.Add(Kifu[tl+"_"+i]);
		}
		for (int i=0; i<kifu.Count; i++) {
			Log move = kifu[i];
			int index = i;
			// Buttons are 270 apart around x 495; two branches sit at 360 and 630.
			Button B = Game.NewButton (495-135*(kifu.Count-1)+i*270, 540, "shogi/shogisel_off", false, 565, move.Label, false, 24, Color.black);
			B.SetPressedImage("shogi/shogisel_on", false);
			B.OnClicked = () => {
				// Pressing an unfocused button only focuses it and highlights its move. Pressing
				// the focused one removes the buttons, releases key input and the highlight, then
				// reports the choice.
				if (k.target == B.gameObject) {
					foreach(Button b in SelectButton) {
						Destroy(b.gameObject);
					}
					
					if(k != null) {
						k.target = null;
						k.OnArrowKeyPress = null;
						k.ClearCursor();
					}
					ClearShogiCursor();
					a(index);
				} else {
					ShogiCursor(kifu[index]);
					k.SetCursor(B.gameObject, true);
				}
			};
			SelectButton.Add(B);
		}
		KeyInput.SetAutoOrder(SelectButton.ToArray(), 1.0f, 1.0f, float.MaxValue, float.MaxValue);
		// Needs at least one branch, because the first button becomes the initial key target.
		k.FirstTarget = SelectButton[0].gameObject;
		// On an arrow key, the handler finds the focused button's index and highlights that move.
		k.OnArrowKeyPress = (KeyInput.Direction d) => {
			int cursor = 0;
			for(; cursor < SelectButton.Count; cursor ++) {
				if(k.target == SelectButton[cursor].gameObject) {
					break;
				}
			}
			if(cursor < SelectButton.Count) {
				ShogiCursor(kifu[cursor]);
			}
		};
		return;	
	}
	private void ShogiCursor(Log l) {
		SpriteBase SB;
		ClearShogiCursor();
		// For a drop, the origin marker goes on the stand row SetHand uses: opponent row Kid%10-1,
		// player row 7-Kid%10.
		if (l.FromX==-1 && l.FromY==-1) {
			if (l.Kid >= 20) {
				SB = Game.NewSprite (322, 29+47*((l.Kid%10)-1), "shogi/waku_base", PRI + 1);
			} else {
				SB = Game.NewSprite (892, 119+47*(7-l.Kid%10), "shogi/waku_base", PRI + 1);
			}
		} else {
			SB = Game.NewSprite (429+l.FromX*47, 24+l.FromY*47, "shogi/waku_base", PRI + 1);
		}
		SB.Scale(transform.localScale/2);
		CursorList.Add(SB);
		SB = Game.NewSprite (429+l.ToX*47, 24+l.ToY*47, "shogi/waku_select", PRI + 1);
		SB.OnUpdate = () => {
			// a cycles through 0..2 every two seconds of fixed time. Alpha rises 0→1 and falls
			// back, while scale grows from 0.8 to 1.3 times 50 and then snaps back.
			float a = Time.fixedTime%2.0f;
			if (a <= 1.0f) {
				SB.gameObject.SetAlpha(a);
			} else if (a <= 2.0f) {
				SB.gameObject.SetAlpha(2.0f-a);
			}
			SB.gameObject.transform.localScale = new Vector3((0.8f+a/2.0f*0.5f)*50f, (0.8f+a/2.0f*0.5f)*50f, 1);
		};
		SB.Scale(transform.localScale/2);
		CursorList.Add (SB);
	}
	public void ShogiBlink(int x, int y) {
		if (BlinkObject!=null)
			Destroy(BlinkObject);
		// x and y are a file and a rank from 1 to 9; anything else just clears the blink. Example:
		// (7, 6) uses anchor [2, 5].
		if (x<=0 || y<=0 || x>9 || y>9)
			return;
		const string file = "shogi/waku_base";
		SpriteBase SB = Game.NewSprite (429+(9-x)*47, 24+(y-1)*47, file, PRI + 1);
		SB.OnUpdate = () => {
			float a = Time.fixedTime%2.0f;
			if (a <= 1.0f) {
				SB.gameObject.SetAlpha(a);
			} else if (a <= 2.0f) {
				SB.gameObject.SetAlpha(2.0f-a);
			}
		};
		SB.Scale(transform.localScale/2);
		SB.gameObject.transform.position = KomaPosition[9-x, y-1].position;
		SB.gameObject.SetZ(-51);
		BlinkObject = SB.gameObject;
		BlinkObject.transform.parent = transform;
		SB.GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
	}
	private void ClearShogiCursor() {
		foreach (SpriteBase s in CursorList) {
			Destroy(s.gameObject);
		}
		CursorList.Clear();
	}

	private void ShogiTe(int te) {
		// Digits are placed right to left from x 941, 22 apart: 123 puts te_3 at 941, te_2 at 919
		// and te_1 at 897.
		if (te>9999)
			te = 9999;

		if (TeObject!=null)
			Destroy(TeObject);
		if (te<=0)
			return;

		TeObject = Game.NewGameObject();
		// Parented to the mask, so the mask must already exist and OnDestroy removes this object
		// along with it.
		TeObject.transform.parent = ShogiMask.transform;
		var onesDigit = Game.NewSprite(941f, 22f, "te_"+(te%10), PRI+5);
		onesDigit.transform.parent = TeObject.transform;
		if (te>=10) {
			var digit = Game.NewSprite(919f, 22f, "te_"+(te/10%10), PRI+5);
			digit.transform.parent = TeObject.transform;
		}
		if (te>=100) {
			var digit = Game.NewSprite(897f, 22f, "te_"+(te/100%10), PRI+5);
			digit.transform.parent = TeObject.transform;
		}
		if (te>=1000) {
			var digit = Game.NewSprite(875f, 22f, "te_"+(te/1000%10), PRI+5);
			digit.transform.parent = TeObject.transform;
		}
		var teLabel = Game.NewSprite(875f, 50f, "te_me", PRI+5);
		teLabel.transform.parent = TeObject.transform;


	}

}
