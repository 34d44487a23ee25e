/*
 * Passes a JSON string to JSONNode.Parse and returns the resulting node.
 */
namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse( string aJSON )
        {
            return JSONNode.Parse( aJSON );
        }
    } //class
} //namespace
