using UnityEngine;
using YamlDotNet.Core;

using System.IO;
using System.Collections.Generic;


public class ESResolution
{
    public int Width;
    public int Height;

    public ESResolution(int width, int height)
    {
        Width = width;
        Height = height;
    }

    public ESResolution(Resolution resolution)
    {
        Width = resolution.width;
        Height = resolution.height;
    }

    private static int Comparison(ESResolution left, ESResolution right)
    {
        if (object.ReferenceEquals(left, right))
        {
            return 0;
        }

        if (object.ReferenceEquals(left, null) || object.ReferenceEquals(right, null))
        {
            return -1;
        }

        if (left.Width < right.Width || left.Height < right.Height)
        {
            return -1;
        }
        if (left.Width == right.Width && left.Height == right.Height)
        {
            return 0;
        }
        if (left.Width > right.Width && left.Height > right.Height)
        {
            return 1;
        }
        return 0;
    }

    public static bool operator <(ESResolution left, ESResolution right)
    {
        return Comparison(left, right) < 0;
    }

    public static bool operator >(ESResolution left, ESResolution right)
    {
        return Comparison(left, right) > 0;
    }

    public static bool operator ==(ESResolution left, ESResolution right)
    {
        return Comparison(left, right) == 0;
    }

    public static bool operator !=(ESResolution left, ESResolution right)
    {
        return Comparison(left, right) != 0;
    }
}

public class BootGraphicsSettings
{

    public BootGraphicsSettings()
    {
    }
    public bool fullscreen{ get; set; }
    
    public bool vsync{ get; set; }
    
    public int resolution_width{ get; set; }
    
    public int resolution_height{ get; set; }
    
    public int antialiasing{ get; set; }
    
    public int shadowquality{ get; set; }

    public bool WriteOut;

    public void LoadDefaults()
    {
        fullscreen = true;
        vsync = true;
        antialiasing = 1;
        shadowquality = 1;
    }

    public void Sanitize()
    {
        if(antialiasing < 0)
        {
            antialiasing = 0;
        }

        if (antialiasing > 4)
        {
            antialiasing = 3;
        }

        if (shadowquality < 0)
        {
            shadowquality = 0;
        }

        if (shadowquality > 4)
        {
            shadowquality = 4;
        }
    }

    public override string ToString()
    {
        return string.Format("VSYNC VALUE: " + (vsync) , "" );
    }

    public static BootGraphicsSettings Current()
    {
        return new BootGraphicsSettings()
        {
            fullscreen = ResolutionResolver.IsFullScreen,
            resolution_width = ResolutionResolver.CurrentResolution.Width,
            resolution_height = ResolutionResolver.CurrentResolution.Height,
            vsync = QualitySettings.vSyncCount > 0,
            antialiasing = ResolutionResolver.AAValue,
            shadowquality = QualitySettings.GetQualityLevel()
        };
    }
}

public static class ResolutionResolver
{
    private const string SettingsFileName = "graphics_settings.yaml";

    public static ESResolution DesktopRes;

    public static ESResolution[] SupportResolutionsAll = new ESResolution[]
    {
        new ESResolution(1024,576), 
        new ESResolution(1152,648),
        new ESResolution(1280,720),
        new ESResolution(1366,768),
        new ESResolution(1600,900),
        new ESResolution(1920,1080),
        new ESResolution(1440,900),
        new ESResolution(1680,1050),
        new ESResolution(1920,1200)
    };

    public static ESResolution[] SupportResolutions
    {
        get
        {
            return SupportResolutionsAll;
        }
    }

    public static ESResolution CurrentResolution = new ESResolution(Screen.currentResolution);
    public static bool IsFullScreen = false;
    public static int AAValue = 0;

    public static ESResolution[] FindResolutions()
    {
        Resolution[] resolutions = Screen.resolutions;
        List<ESResolution> supportedResolutions = new List<ESResolution>();
        for (int i = 0; i < SupportResolutions.Length; i++)
        {
            ESResolution sr = SupportResolutions[i];
            if (sr < DesktopRes || IsSupportedResolution(sr, resolutions))
            {
                supportedResolutions.Add(sr);
            }
        }
        return supportedResolutions.ToArray();
    }

    public static bool IsSupportedResolution(ESResolution r, Resolution[] resolutions)
    {
        for (int i = 0; i < resolutions.Length; i++)
        {
            if (resolutions[i].width == r.Width && resolutions[i].height == r.Height)
            {
                return true;
            }
        }
        return false;
    }

    internal static void RefreshResolution()
    {
        Screen.SetResolution(CurrentResolution.Width, CurrentResolution.Height, IsFullScreen);
    }
    public static string GraphicsSettingsAsString()
    {
        string defaultSettings = "---\n"+
"fullscreen: {0}\n"+
"vsync: {1}\n"+
"resolution_width: {2}\n"+
"resolution_height: {3}\n"+
"# 0, 1, 2 or 3\n"+
"antialiasing: {4}\n"+
"# 0 - off\n"+
"# 1 - low\n"+
"# 2 - medium\n"+
"# 3 - high\n"+
"# 4 - very high\n"+
"shadowquality: {5}\n"+
"...";

        return string.Format(defaultSettings, 
            IsFullScreen.ToString().ToLowerInvariant(), 
            (QualitySettings.vSyncCount > 0).ToString().ToLowerInvariant(), 
            CurrentResolution.Width.ToString(),
            CurrentResolution.Height.ToString(), 
            AAValue, 
            QualitySettings.GetQualityLevel().ToString()
            );
    }

    public static void WriteGraphicsSettings()
    {
        string assetsFolderPath = Path.GetFullPath(".");
        string fileDestinationPath = Path.Combine(assetsFolderPath, SettingsFileName);
        File.WriteAllText(fileDestinationPath, GraphicsSettingsAsString());
    
    }

    private static void SetResolution( bool fullscreen, int targetWidth, int targetHeight)
    {
        

        IsFullScreen = fullscreen;
        bool resolutionOk = false;
        ESResolution[] Resolutions = FindResolutions();
        var highestRes = new ESResolution(-1, -1);
        foreach (ESResolution resolution in Resolutions)
        {
            if (resolution > highestRes)
                highestRes = resolution;
            if (resolution.Height == targetHeight && resolution.Width == targetWidth)
            {
                resolutionOk = true;
            }
        }
        
        if(resolutionOk || highestRes.Width == -1)
        {
            CurrentResolution = new ESResolution(targetWidth, targetHeight);
            
            Screen.SetResolution(targetWidth,
                targetHeight,
                fullscreen);
        }
        else
        {
            CurrentResolution = new ESResolution(highestRes.Width, highestRes.Height);
            
            Screen.SetResolution(highestRes.Width,
                highestRes.Height,
                fullscreen);
        }
    }

    internal static BootGraphicsSettings LoadSettings()
    {
        DesktopRes = new ESResolution(Screen.currentResolution);
#if UNITY_STANDALONE
        var settings = new  BootGraphicsSettings();

        string assetsFolderPath = Path.GetFullPath(".");
        string fileDestinationPath = Path.Combine(assetsFolderPath, SettingsFileName);
        if (File.Exists(fileDestinationPath))
        {
            Debug.Log("PATH EXISTS " + fileDestinationPath);
            //try reading the file, if failed then set bool to write so it overwrites file
            try
            {
                var body = File.ReadAllText(fileDestinationPath);
                TextReader fileReader = new StringReader(body);
                
                var deserializer = new YamlDotNet.Serialization.Deserializer();
                settings =
                    deserializer.Deserialize<BootGraphicsSettings>(fileReader);
                Debug.Log(settings.ToString());
                settings.WriteOut = false;
                return settings;
            }
            catch (System.Exception e)
            {
                Debug.Log("FAILED TO DESERIALIZE: " + e.Message);
                }
            
        }
        
        Debug.Log("PATH DID NOT EXIST " + fileDestinationPath);
        
        settings.LoadDefaults();
        settings.WriteOut = true;
        return settings;
#else
        return new BootGraphicsSettings();
#endif
    }

    public static void ApplyAA()
    {
        Debug.Log("AA " + AAValue.ToString());
        var aa = MainScript.Main.CameraController.Camera.GetComponent<UnityStandardAssets.ImageEffects.AntialiasingPC>();
        aa.enabled = true;
        switch (AAValue)
        {
            case 0:
                aa.enabled = false;
                break;
            case 1:
                aa.mode = UnityStandardAssets.ImageEffects.AAMode.SSAA;
                break;
            case 2:
                aa.mode = UnityStandardAssets.ImageEffects.AAMode.DLAA;
                break;
            case 3:
                aa.mode = UnityStandardAssets.ImageEffects.AAMode.FXAA1PresetA;
                break;
            case 4:
                aa.mode = UnityStandardAssets.ImageEffects.AAMode.FXAA2;
                break;
            default:
                aa.mode = UnityStandardAssets.ImageEffects.AAMode.SSAA;
                break;
        }
    }
 
    internal static void ApplySettings(BootGraphicsSettings settings)
    {
        settings.Sanitize();
        if (settings.vsync)
        {
            QualitySettings.vSyncCount = 1;
        }
        else
        {
            QualitySettings.vSyncCount = 0;
        }
        
        QualitySettings.SetQualityLevel(settings.shadowquality);

        AAValue = settings.antialiasing;

        Debug.LogFormat("Setting resolution. Fullscreen: {0}, {1}x{2}", settings.fullscreen, settings.resolution_width, settings.resolution_height);
        SetResolution(settings.fullscreen, settings.resolution_width, settings.resolution_height);

        RefreshResolution();
        if (settings.WriteOut)
        {
            WriteGraphicsSettings();
        }
    }

    internal static void SetupOutline()
    {
        if (CurrentResolution.Width < 1366)
        {
            var outline = MainScript.Main.CameraController.Camera.GetComponent<EdgeDetectEffectNormalsPS4>();
            outline.sensitivityDepth = 1.3f;
            outline.sampleDist = -0.5f;
            }
        else
        {
            var outline =
                MainScript.Main.CameraController.Camera.GetComponent<EdgeDetectEffectNormalsPS4>();
            outline.sensitivityDepth = 1.6f;
            outline.sampleDist = -0.6f;
        }

    }
}
