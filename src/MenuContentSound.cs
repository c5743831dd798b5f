/// <summary>
/// Builds the sound options page as a vertical list of sliders and one selector. Each control
/// writes its value into SaveData.Common and calls UpdateElements, so every element's OnUpdate
/// reloads its shown value from saved data. Rows sit 40 units apart, counting down from y 280
/// through a shared counter, and section headers take rows too. When character voice groups exist,
/// a master voice slider plus one slider per group replace the single voice slider. Once all rows
/// exist, the elements are chained up and down in creation order.
/// </summary>
class MenuContentSound : MenuContentBase
{
    private const int sampleSE = -1;
    private const string sampleVoice = "riru1279";

    public override void Create(CustomMenuSceneBase parentScene, int priority)
    {
        base.Create(parentScene, priority);
        contentType = MenuType.SOUND;

        // Row y = 280 - 40 * iteration, so the header is at 280 and the BGM slider, as row 1, is
        // at 240.
        float base_y = 280;
        int iteration = 0;
        int line_height = 40;

        CreateSeparate(-50, base_y - line_height * iteration, priority, Localize.StringData.OPTION_SOUND);
        iteration++;

        {
            float x = 50;
            float y = base_y - line_height * iteration;
            MenuContentElementSlider element_BGMvolume = CreateElementSlider(x, y, priority, Localize.StringData.OPTION_SOUND_BGM, "", Localize.StringData.OPTION_ELEMENT_VOLUME_SMALL, Localize.StringData.OPTION_ELEMENT_VOLUME_BIG, delegate (float value) {
                SaveData.Common.BgmVolume = value;
                 SoundController.SetVolumeBGM(sampleSE);
                UpdateElements();
            });
            element_BGMvolume.SE_Submit = sampleSE;
            element_BGMvolume.OnUpdate = delegate ()
            {
                element_BGMvolume.SetValue(SaveData.Common.BgmVolume);

            };
            iteration++;

            firstElement = element_BGMvolume;
        }

        {
            float x = 50;
            float y = base_y - line_height * iteration;
            MenuContentElementSlider element_SEvolume = CreateElementSlider(x, y, priority, Localize.StringData.OPTION_SOUND_SE, "", Localize.StringData.OPTION_ELEMENT_VOLUME_SMALL, Localize.StringData.OPTION_ELEMENT_VOLUME_BIG, delegate (float value) {
                SaveData.Common.SeVolume = value;
                SoundController.SetVolumeME(sampleSE);
                // After a change, the sample sound effect plays once so the new level can be
                // heard.
                SoundController.PlaySE_OneShot(sampleSE);
                UpdateElements();
            });
            element_SEvolume.OnUpdate = delegate ()
            {
                element_SEvolume.SetValue(SaveData.Common.SeVolume);

            };
        }
        iteration++;

        if (GameInitialize.AllCharaVoiceNum.Length > 0) {
            CreateSeparate(-50, base_y - line_height * iteration, priority, Localize.StringData.OPTION_SOUND_CHARACTER);
            iteration++;
        
            {
                float x = 50;
                float y = base_y - line_height * iteration;
                // This slider writes the same value to every id in every group. It starts at 0.5,
                // and its OnUpdate re-applies its own current value instead of reading saved data.
                MenuContentElementSlider element_VOICEvolume = CreateElementSlider(x, y, priority, Localize.StringData.OPTION_SOUND_CHARACTER_ALL, "", Localize.StringData.OPTION_ELEMENT_VOLUME_SMALL, Localize.StringData.OPTION_ELEMENT_VOLUME_BIG, 
                    
                    delegate (float value) {
                        foreach (var chara in GameInitialize.AllCharaVoiceNum)
                        {
                            foreach (var id in chara)
                            {
                                SaveData.Common.VoiceVolumeCharacter[id] = value;
                            }
                        }
                        UpdateElements();
                    }
                );
                element_VOICEvolume.SetValue(.5f);
                element_VOICEvolume.OnUpdate = delegate ()
                {
                    element_VOICEvolume.SetValue(element_VOICEvolume.Value);

                };
            }
            iteration++;


            for (int i = 0; i < GameInitialize.AllCharaVoiceNum.Length; i++)
            {
                int[] characterNum = GameInitialize.AllCharaVoiceNum[i];
                string charaName = GameInitialize.AllCharaVoiceName[i];

                // Missing ids default to 0.5 before the slider is built, so OnUpdate's lookup of
                // characterNum[0] finds a key. A group with no ids would make characterNum[0]
                // throw.
                foreach (var id in characterNum)
                {
                    if (!SaveData.Common.VoiceVolumeCharacter.ContainsKey(id))
                    {
                        SaveData.Common.VoiceVolumeCharacter[id] = 0.5f;
                    }
                }

                float x = 50;
                float y = base_y - line_height * iteration;
                MenuContentElementSlider element_VOICEvolumeCH = CreateElementSlider(x, y, priority, charaName, "", Localize.StringData.OPTION_ELEMENT_VOLUME_SMALL, Localize.StringData.OPTION_ELEMENT_VOLUME_BIG, 
                    
                    delegate (float value) {
                        // The value is written to every id in the group, but the slider displays
                        // only the first id's value.
                        foreach (var id in characterNum)
                        {
                            SaveData.Common.VoiceVolumeCharacter[id] = value;
                        }
                        UpdateElements();
                    }
                );

                element_VOICEvolumeCH.OnUpdate = delegate ()
                {
                    element_VOICEvolumeCH.SetValue(SaveData.Common.VoiceVolumeCharacter[characterNum[0]]);

                };
                iteration++;
            }
        } else {
            float x = 50;
            float y = base_y - line_height * iteration;
            MenuContentElementSlider element_VOICEvolume = CreateElementSlider(x, y, priority, Localize.StringData.OPTION_SOUND_VOICE, "", Localize.StringData.OPTION_ELEMENT_VOLUME_SMALL, Localize.StringData.OPTION_ELEMENT_VOLUME_BIG, delegate (float value) {
                SaveData.Common.VoiceVolume = value;
                // The sample voice plays after each change and on submit, so the level can be
                // checked.
                SoundController.PlayVoice(sampleVoice, null);
                UpdateElements();
            });
            element_VOICEvolume.OnSubmit = delegate()
            {
                SoundController.PlayVoice(sampleVoice, null);

            };
            element_VOICEvolume.SE_Submit = sampleSE;
            element_VOICEvolume.OnUpdate = delegate ()
            {
                element_VOICEvolume.SetValue(SaveData.Common.VoiceVolume);

            };
            iteration++;
        }

        {
            float x = 50;
            float y = base_y - line_height * iteration;
            MenuContentElementSelect element_InVoice = CreateElementSelectB(x, y, priority, Localize.StringData.OPTION_SOUND_IN_VOICE, "", new string[]
            {
                Localize.StringData.OPTION_ELEMENT_IN_VOICE_100,
                Localize.StringData.OPTION_ELEMENT_IN_VOICE_90,
                Localize.StringData.OPTION_ELEMENT_IN_VOICE_80,
                Localize.StringData.OPTION_ELEMENT_IN_VOICE_70,
                Localize.StringData.OPTION_ELEMENT_IN_VOICE_60,
                Localize.StringData.OPTION_ELEMENT_IN_VOICE_50,
                Localize.StringData.OPTION_ELEMENT_IN_VOICE_40,
                Localize.StringData.OPTION_ELEMENT_IN_VOICE_30,
                Localize.StringData.OPTION_ELEMENT_IN_VOICE_20,
                Localize.StringData.OPTION_ELEMENT_IN_VOICE_10
            }, delegate (int value) {
                // Index 0 maps to 100 and each step lowers the value by 10, so index 3 gives 70.
                // OnUpdate reverses this with integer division: 70 gives (100 - 70) / 10 = 3, and
                // 75 also gives 2.
                SaveData.Common.Volume_inVoice = 100 - value * 10;

                UpdateElements();
            });
            element_InVoice.OnSubmit = delegate () {
            };
            element_InVoice.SE_Submit = sampleSE;
            element_InVoice.OnUpdate = delegate ()
            {
                element_InVoice.SetValue((100 - SaveData.Common.Volume_inVoice) / 10);

            };
            element_InVoice.invert = true;
            element_InVoice.loop = false;
        }
        iteration++;


        //===============================
        //カーソル移動用リンク
        for (int i = 0; i < elements.Count; i++)
        {
            if (i > 0)
            {
                elements[i - 1].DownElement = elements[i];
                elements[i].UpElement = elements[i - 1];
            }
        }

        UpdateAlpha();
    }
}
