using System.Collections.Generic;
using System.Reflection;

namespace Pelrovel
{
    public class BaseData
    {
        protected void Serial(Dictionary<string, object> dict)
        {
            PropertyInfo[] pinfor = GetType().GetProperties();
            foreach (PropertyInfo rp in pinfor)
            {
                Debuger.Log("rp.Name:" + rp.Name);
            }

            foreach (KeyValuePair<string, object> data in dict)
            {
                PropertyInfo p = GetType().GetProperty(data.Key);
                Debuger.Log("data:" + data.Key);
                if (p != null)
                {
                    p.SetValue(this, data.Value, null);
                    UnityEngine.Debug.Log("The name is " + p.GetValue(this, null));
                }
            }
        }
    }
}
