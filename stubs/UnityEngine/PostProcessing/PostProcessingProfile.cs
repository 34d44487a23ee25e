// Stand-in for the post-processing stack's profile asset: holds the switches the game sets; no
// effect is rendered.
namespace UnityEngine.PostProcessing {
    public class PostProcessingProfile : ScriptableObject {
        public AmbientOcclusionModel ambientOcclusion = new AmbientOcclusionModel();
    }

    public abstract class PostProcessingModel {
        public bool enabled;
    }
    public sealed class AmbientOcclusionModel : PostProcessingModel { }
}
