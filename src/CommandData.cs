/*
 * Builds outgoing JSON messages as a two-key dictionary, with Command holding the SendActionEnum
 * name and Data holding an optional parameter dictionary, serialized with MiniJSON. Each subclass
 * calls Init once from its constructor with its action and parameters.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Pelrovel;

[Serializable]
public class CommandData {
    protected SendActionEnum commandName;

    public CommandData() {
        rootObject = new Dictionary<string, object>();
    }

    private Dictionary<string, object> rootObject = new Dictionary<string, object>();

    public virtual void Init(SendActionEnum cmd, Dictionary<string, object> dataObject = null) {
        commandName = cmd;
        // Add throws on a repeated key, so Init may run only once per instance.
        rootObject.Add("Command", cmd.ToString());
        rootObject.Add("Data", dataObject);
    }

    protected void SetContentData(Dictionary<string, object> data) {
        rootObject["Data"] = data;
    }

    public string getJsonString() {
        // For example, ACT_TouchedFeatureSpot("a1") yields Command "SelectedFeatureTag" with a
        // Data dictionary holding id "a1".
        string jsonString = MiniJSON.Json.Serialize(rootObject);
        Debuger.Log("CommandData Json:" + jsonString);
        return jsonString;
    }
}

[Serializable]
class ACT_Basic : CommandData {
    public ACT_Basic(SendActionEnum action) {
        Init(action);
    }

    public ACT_Basic(SendActionEnum action, Dictionary<string, object> pars) {
        Init(action, pars);
    }
}

[Serializable]
class ACT_UnityReady : CommandData {
    public ACT_UnityReady() {
        Init(SendActionEnum.UnityReady);
    }
}
class ACT_TouchedFeatureSpot : CommandData {
    public ACT_TouchedFeatureSpot(string id) {
        Dictionary<string, object> parameter = new Dictionary<string, object>();
        parameter.Add("id", id);

        Init(SendActionEnum.SelectedFeatureTag, parameter);
    }
}

class ACT_SetSpotInfo : CommandData {
    public ACT_SetSpotInfo(SpotsStruct data) {
        // AsDictionary converts the struct's serialized fields into the Data dictionary.
        Init(SendActionEnum.SetSpotInfo, data.AsDictionary());
        
    }
}
