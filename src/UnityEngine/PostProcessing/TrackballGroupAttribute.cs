/*
 * A marker property attribute with no data; its presence alone carries the meaning.
 */
namespace UnityEngine.PostProcessing
{
    public sealed class TrackballGroupAttribute : PropertyAttribute {}
}
