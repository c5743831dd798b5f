/*
 * Maps the engine's resolution setting to pixel dimensions and rescales values between the three
 * supported resolutions. Each Conversion overload first scales up to the 4K scale, multiplying by
 * 3 from HD or 2 from FHD, then divides down to the target. The one-argument forms convert from
 * the engine resolution to the initial resolution, and Deconversion goes the other way; both read
 * GameInitialize on every call. SetResolution separately changes the window size from a preset
 * index.
 */
using UnityEngine;

public class MyResolutionSystem {
    public enum MyResolution {
        resHD, resFHD, res4K
    }
    public static Vector2 EngineResolution {
        get {
            return new Vector2(EngineResolutionX, EngineResolutionY);
        }
    }
    /// <summary>
    /// Any setting other than 4K or FHD falls back to 1280; the height getter follows the same rule
    /// with 720.
    /// </summary>
    public static float EngineResolutionX {
        get {
            if (GameInitialize.ADVEngineResolution == MyResolution.res4K) {
                return 3840;
            } else if (GameInitialize.ADVEngineResolution == MyResolution.resFHD) {
                return 1920;
            }
            return 1280;
        }
    }
    public static float EngineResolutionY {
        get {
            if (GameInitialize.ADVEngineResolution == MyResolution.res4K) {
                return 2160;
            } else if (GameInitialize.ADVEngineResolution == MyResolution.resFHD) {
                return 1080;
            }
            return 720;
        }
    }
    //リゾルーション変換(デフォルト)
    public static int Conversion(int val) {
        return Conversion(val, GameInitialize.ADVEngineResolution, GameInitialize.InitialResolution);
    }
    public static int Deconversion(int val) {
        return Conversion(val, GameInitialize.InitialResolution, GameInitialize.ADVEngineResolution);
    }
    public static int Conversion(int val, MyResolution fromRes) {
        return Conversion(val, fromRes, GameInitialize.InitialResolution);
    }
    /// <summary>
    /// Integer division truncates: 100 in FHD becomes 200 and then 66 in HD, while 100 in HD
    /// becomes 300 and then 150 in FHD. When the two resolutions match, the value comes back
    /// untouched, and a 4K side is neither multiplied nor divided.
    /// </summary>
    public static int Conversion(int val, MyResolution fromRes, MyResolution toRes) {
        if (fromRes != toRes) {
            if (fromRes == MyResolution.resHD) {
                val *= 3;
            } else if (fromRes == MyResolution.resFHD) {
                val *= 2;
            }
            if (toRes == MyResolution.resHD) {
                val /= 3;
            } else if (toRes == MyResolution.resFHD) {
                val /= 2;
            }
        }
        return val;
    }
    //リゾルーション変換(デフォルト)
    public static float Conversion(float val) {
        return Conversion(val, GameInitialize.ADVEngineResolution, GameInitialize.InitialResolution);
    }
    public static float Deconversion(float val) {
        return Conversion(val, GameInitialize.InitialResolution, GameInitialize.ADVEngineResolution);
    }
    public static float Conversion(float val, MyResolution fromRes) {
        return Conversion(val, fromRes, GameInitialize.InitialResolution);
    }
    /// <summary>
    /// The float form keeps fractions, so 100 from FHD to HD gives 66.67, and a round trip returns
    /// the start value up to float rounding.
    /// </summary>
    public static float Conversion(float val, MyResolution fromRes, MyResolution toRes) {
        if (fromRes != toRes) {
            if (fromRes == MyResolution.resHD) {
                val *= 3;
            } else if (fromRes == MyResolution.resFHD) {
                val *= 2;
            }
            if (toRes == MyResolution.resHD) {
                val /= 3;
            } else if (toRes == MyResolution.resFHD) {
                val /= 2;
            }
        }
        return val;
    }

    //リゾルーション変換(デフォルト)
    public static Vector2 Conversion(Vector2 vec2) {
        return Conversion(vec2, GameInitialize.ADVEngineResolution, GameInitialize.InitialResolution);
    }
    public static Vector2 Deconversion(Vector2 vec2) {
        return Conversion(vec2, GameInitialize.InitialResolution, GameInitialize.ADVEngineResolution);
    }
    public static Vector2 Conversion(Vector2 vec2, MyResolution fromRes) {
        return Conversion(vec2, fromRes, GameInitialize.InitialResolution);
    }
    /// <summary>
    /// Both x and y are scaled by the same factors as in the scalar forms.
    /// </summary>
    public static Vector2 Conversion(Vector2 vec2, MyResolution fromRes, MyResolution toRes) {
        if (fromRes != toRes) {
            if (fromRes == MyResolution.resHD) {
                vec2.x *= 3;
                vec2.y *= 3;
            } else if (fromRes == MyResolution.resFHD) {
                vec2.x *= 2;
                vec2.y *= 2;
            }
            if (toRes == MyResolution.resHD) {
                vec2.x /= 3;
                vec2.y /= 3;
            } else if (toRes == MyResolution.resFHD) {
                vec2.x /= 2;
                vec2.y /= 2;
            }
        }
        return vec2;
    }

    //リゾルーション変換(デフォルト)
    public static Vector3 Conversion(Vector3 vec3) {
        return Conversion(vec3, GameInitialize.ADVEngineResolution, GameInitialize.InitialResolution);
    }
    public static Vector3 Deconversion(Vector3 vec3) {
        return Conversion(vec3, GameInitialize.InitialResolution, GameInitialize.ADVEngineResolution);
    }
    public static Vector3 Conversion(Vector3 vec3, MyResolution fromRes) {
        return Conversion(vec3, fromRes, GameInitialize.InitialResolution);
    }
    /// <summary>
    /// Only x and y are scaled; z passes through unchanged.
    /// </summary>
    public static Vector3 Conversion(Vector3 vec3, MyResolution fromRes, MyResolution toRes) {
        if (fromRes != toRes) {
            if (fromRes == MyResolution.resHD) {
                vec3.x *= 3;
                vec3.y *= 3;
            } else if (fromRes == MyResolution.resFHD) {
                vec3.x *= 2;
                vec3.y *= 2;
            }
            if (toRes == MyResolution.resHD) {
                vec3.x /= 3;
                vec3.y /= 3;
            } else if (toRes == MyResolution.resFHD) {
                vec3.x /= 2;
                vec3.y /= 2;
            }
        }
        return vec3;
    }

    //リゾルーション変換(デフォルト)
    public static Vector4 Conversion(Vector4 vec4) {
        return Conversion(vec4, GameInitialize.ADVEngineResolution, GameInitialize.InitialResolution);
    }
    public static Vector4 Deconversion(Vector4 vec4) {
        return Conversion(vec4, GameInitialize.InitialResolution, GameInitialize.ADVEngineResolution);
    }
    public static Vector4 Conversion(Vector4 vec4, MyResolution fromRes) {
        return Conversion(vec4, fromRes, GameInitialize.InitialResolution);
    }
    /// <summary>
    /// Unlike the Vector3 form, all four components, including z and w, are scaled.
    /// </summary>
    public static Vector4 Conversion(Vector4 vec4, MyResolution fromRes, MyResolution toRes) {
        if (fromRes != toRes) {
            if (fromRes == MyResolution.resHD) {
                vec4.x *= 3;
                vec4.y *= 3;
                vec4.z *= 3;
                vec4.w *= 3;
            } else if (fromRes == MyResolution.resFHD) {
                vec4.x *= 2;
                vec4.y *= 2;
                vec4.z *= 2;
                vec4.w *= 2;
            }
            if (toRes == MyResolution.resHD) {
                vec4.x /= 3;
                vec4.y /= 3;
                vec4.z /= 3;
                vec4.w /= 3;
            } else if (toRes == MyResolution.resFHD) {
                vec4.x /= 2;
                vec4.y /= 2;
                vec4.z /= 2;
                vec4.w /= 2;
            }
        }
        return vec4;
    }

    /// <summary>
    /// Any index outside 0 to 4 changes nothing, and each preset keeps the current full-screen
    /// state. 1600x900 and 2560x1440 have no matching MyResolution value.
    /// </summary>
    public static void SetResolution(int type) {
        switch (type) {
            default:
                break;
            case 0:
                Screen.SetResolution(1280, 720, Screen.fullScreen);
                break;
            case 1:
                Screen.SetResolution(1600, 900, Screen.fullScreen);
                break;
            case 2:
                Screen.SetResolution(1920, 1080, Screen.fullScreen);
                break;
            case 3:
                Screen.SetResolution(2560, 1440, Screen.fullScreen);
                break;
            case 4:
                Screen.SetResolution(3840, 2160, Screen.fullScreen);
                break;
        }
    }
}
