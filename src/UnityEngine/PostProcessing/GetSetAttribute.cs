/*
 * A property attribute that holds a name and a writable dirty flag for an inspector drawer to
 * read.
 */
namespace UnityEngine.PostProcessing
{
    public sealed class GetSetAttribute : PropertyAttribute
    {
        public readonly string name;
        public bool dirty;

        public GetSetAttribute(string name)
        {
            this.name = name;
        }
    }
}
