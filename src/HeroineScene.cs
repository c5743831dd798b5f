/*
 * Runs a character gallery built from the def/chardef table, filing each CSV row into one of 45
 * slots that are shown 15 to a page as a 5-by-3 grid. A slot becomes a clickable thumbnail when at
 * least one of its entries has its global save flag set, and otherwise shows a placeholder.
 * Clicking a slot opens an overlay rooted at Sub that pages through that slot's unlocked entries
 * with a second page indicator, rebuilding SubPage for each entry. The back button and cancel
 * shortcut close an open overlay first and leave the scene only when none is open. OpenHeroinScene
 * switches to this scene and then jumps straight to one entry by id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class HeroineScene : SceneBase{
    /// <summary>
    /// One row of def/chardef; SceneStart fills every field except x and y, which keep their
    /// default of 0.
    /// </summary>
    private struct Heroine{
        public int slot;
        public int id;
        public int flag;
        public string thumb;
        public string image;
        public string background;
        public int x;
        public int y;
        public string name;
        public string detail;
    }
    /// <summary>
    /// Indexed by slot number; SceneStart creates all 45 lists (3 pages of 15) before reading rows,
    /// so a slot outside 0-44 is out of range.
    /// </summary>
    private List<List<Heroine> > CharaDef = new List<List<Heroine> >();
    /// <summary>
    /// Unlocked entries of the slot shown in the open overlay, in file order; sub-indicator page i
    /// shows HeroinPageList[i].
    /// </summary>
    private List<HeroineScene.Heroine> HeroinPageList;

    private List<SpriteBase> buttonList = new List<SpriteBase>();
    private List<Button> targetButton = new List<Button>();
    private GameObject Sub;
    private GameObject SubPage;
    private GameObject PageTitleImage;
    /// <summary>
    /// Page count for the main indicator, widened only by unlocked entries; stays 1 when nothing is
    /// unlocked.
    /// </summary>
    private int pageMax = 1;

    private readonly string[]PageTitle =
    {
        "sh_03a_l01",
        "sh_03a_l02",
        "sh_03a_l03",
    };

    private PageIndicator indicator;
    private PageIndicator subIndicator;

    private IEnumerator OpenHeroin(string str){
        int id = int.Parse(str);
        // CharaDef is created and filled within one synchronous SceneStart call, so a nonzero
        // count means the whole table has been read.
        yield return new WaitWhile(()=>{
            return CharaDef.Count == 0;
        });
        for (int i=0; i<CharaDef.Count; i++){
            List<Heroine> list = CharaDef[i];
            for (int j=0; j<list.Count; j++) {
                Heroine h = list[j];
                if (h.id == id && SaveData.GetFlag(FlagType.Global, h.flag) ) {
                    ShowHeroine(list);
                    HeroinePage(h);
                    // Index i is the slot, so i/15 is its page: slot 17 sits on page 1.
                    indicator.SetPage(i/15);
                    subIndicator.SetPage(HeroinPageList.IndexOf(h));
                }
            }
        }
        yield break;
    }
    protected override void SceneStart(){
        Game.NewSprite(0,0,"bg01",0);
        Button b=Game.BackButton(10,10,200);
        b.OnClicked=delegate{End();};
        key.ShortcutCancel=b;

        string[] lines = Script.LoadTextAndSplit("def/chardef");
        for (int i=0 ; i<15*3 ; i++){
            CharaDef.Add(new List<Heroine>());
        }
        foreach (string line in lines) {
            Heroine h = default(Heroine);
            string[] columns = Script.SplitCSV(line);
            h.id = int.Parse(columns[0]);
            h.flag = int.Parse(columns[1]);
            // The slot column carries one leading character before the number, which is dropped: a
            // value like "x17" gives slot 17.
            h.slot = int.Parse(columns[2].Substring(1));
            h.thumb = columns[3];
            h.background = columns[4];
            h.image = columns[5];
            h.name = columns[6];
            h.detail = columns[7];
            CharaDef[h.slot].Add(h);
            // Slot 14 gives ceil(0.933...) = 1 page and slot 15 gives ceil(1.000001) = 2, so the
            // small addition moves exact multiples of 15 onto the next page and the count becomes
            // slot/15 + 1.
            if ( SaveData.GetFlag(FlagType.Global, h.flag) &&
                 Math.Ceiling(h.slot / 15.0f + 0.000001f) > pageMax ) {
                pageMax = (int)Math.Ceiling(
                    h.slot / 15.0f + 0.000001f);
            }
        }

        // Runs before the indicator exists, so this first build shows page 0.
        ChangePage();

        indicator = PageIndicator.NewPageIndicator(
            key, pageMax, 30);
        indicator.OnChangePage = delegate(int i) {
            ChangePage();
        };
    }

    private void ChangePage(){
        int page=0;
        if(indicator )
            page=indicator.Page;
        // Everything from the previous page is removed first, so buttons, cursor targets and the
        // title image never stack up.
        foreach(SpriteBase s in buttonList)
            UnityEngine.Object.Destroy(s.gameObject);
        buttonList.Clear();
        targetButton.Clear();
        key.ClearCursor();
        if( PageTitleImage != null ) {
            UnityEngine.Object.Destroy( PageTitleImage );
        }
        PageTitleImage = Game.NewSprite(
            440,10,PageTitle[page],50).gameObject;
        int firstSlot = page*15;
        for (int i=0 ; i<15 ; i++){
            List<Heroine> heroin = CharaDef[i+firstSlot];
            if( heroin.Count == 0 ) {
                continue;
            }
            
            // Cell i of page p is slot p*15+i: i=7 gives column 2, row 1, drawn at (40+480,
            // 125+170) = (520, 295).
            int x = i%5;
            int y = (i/5)%3;
            bool unlocked = false;
            int heroinIndex = 0;
            // The thumbnail comes from the unlocked entry with the highest id in the slot.
            int maxHeroinId = -1;
            for (int j = 0; j < heroin.Count; j++){
                Heroine h = heroin[j];
                if (SaveData.GetFlag(FlagType.Global, h.flag)) {
                    unlocked = true;
                    if (maxHeroinId < h.id) {
                        heroinIndex = j;
                        maxHeroinId = h.id;
                    }
                }
            }
            if (unlocked) {
                Button b = Game.NewButton(
                    40+240*x,125+170*y,heroin[heroinIndex].thumb
                    ,false,30);
                b.OnClicked = delegate{ShowHeroine(heroin);};
                buttonList.Add(b);
                targetButton.Add(b);
            }else{
                SpriteBase s = Game.NewSprite(
                    40+240*x,125+170*y,"movement/000_non",30);
                buttonList.Add(s);
            }
        }
        // Only real buttons join the cursor order; a page with no unlocked slot sets no first
        // target.
        if (targetButton.Count > 0) {
            KeyInput.SetAutoOrder(targetButton.ToArray(),
                                   1,1,float.MaxValue,float.MaxValue);
            key.FirstTarget = targetButton[0].gameObject;
        }
    }
    private void ShowHeroine(List<Heroine> list){
        // Only one overlay at a time, and a slot with no unlocked entry opens nothing.
        if(Sub != null) return;
        List<Heroine> pageList = new List<Heroine>();
        for (int i = 0; i < list.Count; i++) {
            if ( SaveData.GetFlag(FlagType.Global, list[i].flag) ) {
                pageList.Add( list[i] );
            }
        }
        if (pageList.Count <= 0) return;
        Sub = Game.NewGameObject();
        HeroinPageList = pageList;
        GameObject frame = Game.NewSprite(530,40,"f03",110).transform.gameObject;
        frame.transform.parent = Sub.transform;
        // A full-screen 1280x720 empty button at priority 100 lies over the grid while the overlay
        // is open.
        GameObject allClick = Game.NewEmptyButton(0,0,1280,720,100).transform.gameObject;
        allClick.transform.parent = Sub.transform;
        // Grid cursor input stays off until End closes the overlay.
        key.CursorInput=false;
        subIndicator = PageIndicator.NewPageIndicator(key, pageList.Count,130);
        subIndicator.OnChangePage=delegate(int i){
            HeroinePage(HeroinPageList[i]);
        };
        subIndicator.transform.parent = Sub.transform;
        // Opens on the last unlocked entry of the slot in file order.
        subIndicator.SetPage(pageList.Count-1);
    }
    private void HeroinePage(Heroine h){
        // Content is rebuilt on every page change; SubPage is a child of Sub, so destroying Sub
        // removes it too.
        if (Sub == null) return;
        if(SubPage){
            Destroy(SubPage);
        }
        SubPage = Game.NewGameObject();
        SubPage.transform.parent = Sub.transform;
        
        Game.NewSprite(0,0,h.background,100).transform.parent
            = SubPage.transform;
        // bg01 at 101 is drawn over the entry's background at 100, with the name and detail texts
        // at 115-116 and the image at 120.
        Game.NewSprite(0,0,"bg01",101).transform.parent
            = SubPage.transform;
        Game.NewSprite(h.x,h.y+100,h.image,120).transform.parent
            = SubPage.transform;
        
        Game.NewText(530,40,115,h.name,40,
                        new Rect(530, 40, 720, 100),
                        Color.white,Game.TextAlign.Center
            ).transform.parent = SubPage.transform;
        Game.NewText(570,100,116,h.detail,32,
                        new Rect(570, 100, 680, 540),
                        Color.white,Game.TextAlign.Left
            ).transform.parent = SubPage.transform;
    }
    public static void OpenHeroinScene(string id){
        Game.ChangeScene("HeroineScene");
        // The registered task finds the new scene object by name and starts OpenHeroin on
        // Game.Mono; OpenHeroin waits until the table is loaded.
        AddSceneChangeTask(
            delegate{
                HeroineScene scene = GameObject.Find("HeroineScene").GetComponent<HeroineScene>();
                Game.Mono.StartCoroutine(scene.OpenHeroin(id));
            }
        );
    }
    void End() {
        // Closing the overlay hands key input back to the main indicator; with no overlay open,
        // the scene returns to the previous one.
        if(Sub != null){
            Destroy(Sub);
            Sub = null;
            key.CursorInput = true;
            indicator.SetKey(key);
        } else {
            Game.ReturnScene();
        }
    }
}
