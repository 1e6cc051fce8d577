// Stand-in for the share SDK's MiniJSON: jsonEncode through System.Text.Json.
using System.Text.Json;

namespace cn.sharesdk.unity3d
{
    public class MiniJSON
    {
        public static string jsonEncode(object json)
        {
            return JsonSerializer.Serialize(json);
        }
    }
}
