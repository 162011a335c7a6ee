/*
 * Lets subscribers rewrite objects that pass through it. ManipulateIncomingObject wraps the object
 * and its identifier in event args, raises IncomingObject, and returns whatever the handlers left
 * in ObjectData. Construction first checks the calling plug-in, then registers the first instance
 * in TestHelper's shared slot. Unregister clears that slot.
 */
namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
    [ConditionalActivateMessages("AP.Safety")]
    public class DataManipulationMgr
    {
        public event IncomingObjectEventHandler IncomingObject;

        public DataManipulationMgr()
        {
            // This check can end the process when no allowed plug-in is on the call stack, so
            // construction may never return.
            TestHelper.VerifyCallingPlugin();

            if (TestHelper.DataManipulationManager == null)
            {
                TestHelper.DataManipulationManager = this;
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }
        }

        public object ManipulateIncomingObject(object objectData, string stDataIdentifier)
        {
            if (IncomingObject != null)
            {
                IncomingObjectEventArgs incomingObjectEventArgs = new IncomingObjectEventArgs(objectData, stDataIdentifier);                
                IncomingObject(this, incomingObjectEventArgs);
                
                // Handlers run in subscription order on the same args, so the last one to set
                // ObjectData decides the result.
                return incomingObjectEventArgs.ObjectData;
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
                return objectData;
            }
        }

        protected virtual void OnIncomingObject(IncomingObjectEventArgs e)
        {
            if (IncomingObject != null)
            {
                IncomingObject(this, e);
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }
        }

        public void Unregister()
        {
            // Clears the shared slot so that a later DataManipulationMgr can register itself.
            TestHelper.DataManipulationManager = null;
        }
    }
}
