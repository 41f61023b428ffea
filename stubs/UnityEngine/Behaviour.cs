// Stand-in for the Unity engine: a component that can be enabled and disabled
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool on = true;

        public bool enabled
        {
            get { return on; }
            set
            {
                if (on != value)
                {
                    on = value;
                    Engine.EnabledChanged(this);
                }
            }
        }

        public bool isActiveAndEnabled { get { return on && go.activeInHierarchy; } }
    }
}
