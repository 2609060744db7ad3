/*
 * Data types for JSON messages. CommondRoot pairs a command name with a typed payload and fills
 * both with JsonUtility. The BaseData subclasses can also be filled from a dictionary through
 * Serial. The structs describe machine setup, camera limits, clip names, language text and feature
 * spots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelrovel
{
    #region jsonData

    [Serializable]
    public class CommondRoot<T>
    {
        public string Command;
        public T Data;


        /// <summary>
        /// FromJsonOverwrite sets only the fields named in the JSON and leaves the rest at their
        /// defaults. Data is filled only if T is a type JsonUtility can serialize.
        /// </summary>
        public CommondRoot(string jsonStr)
        {
            JsonUtility.FromJsonOverwrite(jsonStr, this);
            Debuger.Log("CommondRoot Init");
        }

        public CommondRoot()
        {
            Debuger.Log("CommondRoot Init");
        }
    }

    [Serializable]
    public class InitData : BaseData
    {
        public SettingData setting_data;
        public MachineData machine_data;

        public InitData()
        {
            Debuger.Log("InitData init");
        }

        /// <summary>
        /// Serial assigns values as they are, so a nested dictionary under setting_data or
        /// machine_data is not converted into those classes.
        /// </summary>
        public InitData(Dictionary<string, object> dict)
        {
            Serial(dict);
        }
    }

    [Serializable]
    public class SettingData : BaseData
    {
        public int auto_rotation_second;
        public int auto_rotation_speed;
        public int editor_mode;
		public int debug_mode;

        public SettingData()
        {
            Debuger.Log("SettingData init");
        }

        public SettingData(Dictionary<string, object> dict)
        {
            Serial(dict);
        }
    }

    [Serializable]
    public class MachineData : BaseData
    {
        public string machine_id;
        public string machine_name;
        public string type;
        public InitConfigStruct init_config; //config of  machine search                 			
        /// <summary>
        /// Each entry pairs a kind with a clip name.
        /// </summary>
        public ClipsStruct[] clips;//動畫資訊
        public AnimateLanguageStruct animate_language;//動畫語系
        public FeatureInfoStruct feature_info;//相關說明


        public MachineData()
        {
            Debuger.Log("MachineData init");
        }

        public MachineData(Dictionary<string, object> dict)
        {
            Serial(dict);
        }
    }

    [Serializable]
    public class LanguageSetData : BaseData
    {
        public string machine_id;
        public AnimateLanguageStruct animate_language;

        public LanguageSetData()
        {
            Debuger.Log("LanguageSetData init");
        }

        public LanguageSetData(Dictionary<string, object> dict)
        {
            Serial(dict);
        }
    }

    [Serializable]
    public class FeatureData : BaseData
    {
        public string production_id;

        /// <summary>
        /// In JSON, the Vector3 fields are objects with x, y and z members.
        /// </summary>
        [Serializable]
        public struct FeaturetagsData
        {
            public int mode;
            public string id;
            public Vector3 position;
            public Vector3 scale;
        }

        public FeaturetagsData[] animationTag;

        public FeatureData()
        {
            Debuger.Log("FeatureData init");
        }

        public FeatureData(Dictionary<string, object> dict)
        {
            Serial(dict);
        }
    }

    #endregion



    #region 暫時不用的json(在setmode時處理)
    [Serializable]
    public class SetAssetsPathData : BaseData
    {
        public string path;

        public SetAssetsPathData()
        {
            Debuger.Log("FeatureData init");
        }

        /// <summary>
        /// Like the other dictionary constructors, this fills only the fields whose names match
        /// keys.
        /// </summary>
        public SetAssetsPathData(Dictionary<string, object> dict)
        {
            Serial(dict);
        }
    }
    #endregion




    #region 各種struct
    //相機離物件的距離測試資料
    [Serializable]
    public struct DistanceStruct
    {
        public float distance_min;
        public float distance_max;
        public float distance_best;

        /// <summary>
        /// Arguments follow field order: minimum, maximum, then best distance.
        /// </summary>
        public DistanceStruct(float min, float max, float best)
        {
            distance_min = min;
            distance_max = max;
            distance_best = best;
        }
    }

    //垂直度限制 //override camera behavior (y-axis limit)
    [Serializable]
    public struct YAxisLimitStruct
    {
        public float y_axis_limit_min;
        public float y_axis_limit_max;

        public YAxisLimitStruct(float min, float max)
        {
            y_axis_limit_min = min;
            y_axis_limit_max = max;
        }
    }

    [Serializable]
    public struct FeatureInfoStruct
    {
        public SpotsStruct[] spots;
    }

    /// <summary>
    /// Having no fields, this takes nothing from a JSON content object.
    /// </summary>
    [Serializable]
    public struct FeatureInfoContentStruct
    {
    }

    [Serializable]
    public struct AnimateLanguageStruct
    {
        public string lang_id;
        public AnimateLanguageDataStruct[] lang_data;
    }

    [Serializable]
    public struct AnimateLanguageDataStruct
    {
        public string key_value;
        public string value_text;
        public int font_size;
        public int align;
    }

    [Serializable]
    public struct ClipsStruct
    {
        public string kind;
        public string clips_name;
    }

    [Serializable]
    public struct InitConfigStruct
    {
        public string model_asset_path_url;
        public string logo_image;
        public float machine_angle;
        public CameraSettingStruct camera_setting;
    }

    [Serializable]
    public struct CameraSettingStruct
    {
        public Vector2 camera_offset;
        public YAxisLimitStruct y_axis_limit;
        public DistanceStruct distance;
        public Vector2 rotation_axis;
        public Vector2 move_speed;
    }

    [Serializable]
    public struct SpotsStruct
    {
        public string id;
        public int mode;
        public Vector3 position;
        public float scale;
        public FeatureInfoContentStruct content;
        /// <summary>
        /// JsonUtility serializes fields, not properties, so only scale travels in JSON. The setter
        /// keeps only x: setting (2, 3, 4) stores 2, and reading gives (2, 2, 2).
        /// </summary>
        public Vector3 scaleSize
        {
            get { return new Vector3(scale, scale, scale); }
            set { scale = value.x; }
        }
    }   

    #endregion


}
