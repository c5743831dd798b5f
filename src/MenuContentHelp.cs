/*
 * Builds paged help from the first non-empty license text file, one page per titled section, shown
 * by a single element whose title and body are rewritten from helpDatas[Page] on each update. Open
 * registers the page's left and right buttons as key shortcuts and Close removes them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class MenuContentHelp : MenuContentPage
{
    List<LicensePageData> helpDatas = new List<LicensePageData>();

    public override void Create(CustomMenuSceneBase parentScene, int priority)
    {
        base.Create(parentScene, priority);

        contentType = MenuType.HELP;

        LoadHelpDatas();
        
        MenuContentElementBase e = CreateElementBase<MenuContentElementBase>(0, 270);
        TextMesh TitleText = Game.CreateText(0, 0, "", Color.white, TextAnchor.MiddleCenter, 100, priority, e.transform);
        TitleText.richText = true;
        TextMesh ContentText = Game.CreateText(-490, -35, "", Color.white, TextAnchor.UpperLeft, 50, priority, e.transform);
        ContentText.richText = true;

        // Page indexes helpDatas directly, so page 0 is the first section parsed.
        e.OnUpdate = (() =>
        {
            TitleText.text = helpDatas[Page].Title;
            ContentText.text = helpDatas[Page].Text;
        });
    }

    void LoadHelpDatas()
    {
        // Tries three files in order, falling back whenever the text is null or empty.
        string licenseText = Game.readText("license/license_steam");
        if (String.IsNullOrEmpty(licenseText))
            licenseText = Game.readText("license/license_pc");
        if (String.IsNullOrEmpty(licenseText))
            licenseText = Game.readText("license/license");
            
        // All three line-ending styles split, with "\r\n" listed first so a CRLF counts as one
        // break.
        string[] lines = licenseText.Split(new string[]{"\r\n", "\n", "\r"}, StringSplitOptions.None);
        string title = "";
        string body = "";

        for(int i=0;i<lines.Length;i++)
        {
            string line = lines[i];
            // A line holding ■ ends the current section and starts a new title from the text after
            // it; e.g. lines "■Fonts", "A", "B", "■Audio" yield page "Fonts" with body "A\nB", and
            // any text before the first marker is dropped because the title is still empty.
            if(line.Contains("■"))
            {
                body += line.Substring(0,line.IndexOf("■"));
                body = body.TrimEnd();
                if(!String.IsNullOrEmpty(title) && !String.IsNullOrEmpty(body))
                    helpDatas.Add(new LicensePageData(title,body));
                title = "";
                body = "";
                title += line.Substring(line.IndexOf("■")+1);
            }
            else
            {
                body += line + "\n"; 
            }
        }
        // Flushes the final section, which no following marker closes.
        if(!String.IsNullOrEmpty(title) && !String.IsNullOrEmpty(body))
            helpDatas.Add(new LicensePageData(title,body));
            
        SetPageMax(helpDatas.Count);
    }

    public override void Open(MenuType menuType)
    {
        base.Open(menuType);
        if (leftButton != null)
            parentScene.key.ShortcutLeft = leftButton;
        if (rightButton != null)
            parentScene.key.ShortcutRight = rightButton;
    }

    public override void Close()
    {
        // Clears a shortcut only if it is still this page's button, so one set by another page
        // stays.
        if (parentScene.key.ShortcutLeft == leftButton)
            parentScene.key.ShortcutLeft = null;
        if (parentScene.key.ShortcutRight == rightButton)
            parentScene.key.ShortcutRight = null;
        base.Close();
    }
}
