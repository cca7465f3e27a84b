// Stands in for the Facebook SDK's JsonObject, which is not served: a JSON object of the Graph API,
// its values by key (ContainsKey and the indexer are what this project calls).
using System.Collections.Generic;

namespace Facebook
{
    public class JsonObject : Dictionary<string, object>
    {
    }
}
