/*
 * EasyAR ImageTrackerBehaviour subclass whose Start and Update only call the base implementations.
 */
namespace EasyAR {
    public class EasyImageTrackerBehaviour : ImageTrackerBehaviour
    {
        protected override void Start()
        {
            base.Start();
        }

        protected override void Update()
        {
            base.Update();
        }
      
    }
}
