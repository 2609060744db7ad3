/*
 * Fills an object's public fields from a dictionary by reflection: each key that matches a field
 * name sets that field. Keys without a matching field are skipped. Values must already have the
 * field's type.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Pelrovel
{
    public class BaseData
    {
        protected void Serial(Dictionary<string, object> dict)
        {
            FieldInfo[] fields = GetType().GetFields();
            foreach (FieldInfo rp in fields)
            {
                Debuger.Log("rp.Name:" + rp.Name);
            }

            foreach (KeyValuePair<string, object> data in dict)
            {
                FieldInfo p = GetType().GetField(data.Key);
                Debuger.Log("data:" + data.Key);
                if (p != null)
                {
                    p.SetValue(this, data.Value);
                    UnityEngine.Debug.Log("The name is " + p.GetValue(this));
                }
            }
        }
    }
}
