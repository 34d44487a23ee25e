// Stand-in for SimpleJSON's JSONNode (the JSON library's node tree), written from its callers.
namespace SimpleJSON {
    public abstract class JSONNode {
        public static JSONNode Parse(string aJSON) {
            throw new System.NotImplementedException();
        }
    }
}
