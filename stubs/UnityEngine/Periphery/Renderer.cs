// Stand-in for Unity's Renderer and MeshRenderer (engine not available here; nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material instance;

        public Material sharedMaterial { get; set; }

        /// <summary>
        /// On first get, a copy of sharedMaterial named "&lt;name&gt; (Instance)" that then becomes the
        /// shared material of this renderer only; a material set here is used as it is.
        /// </summary>
        public Material material
        {
            get
            {
                if (instance != sharedMaterial)
                {
                    instance = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                    sharedMaterial = instance;
                }
                return instance;
            }
            set
            {
                sharedMaterial = value;
                instance = value;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
