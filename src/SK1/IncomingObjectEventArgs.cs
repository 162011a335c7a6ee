/*
 * Declares the handler signature and the args that DataManipulationMgr passes to subscribers of
 * IncomingObject, pairing a data object with the identifier it was sent under.
 */
using System;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
    public delegate void IncomingObjectEventHandler(object sender, IncomingObjectEventArgs e);

    [ConditionalActivateMessages("AP.Safety")]
    public class IncomingObjectEventArgs : EventArgs
    {
        private readonly string _stDataIdentifier;

        public IncomingObjectEventArgs(object objectData, string stDataIdentifier)
        {
            ObjectData = objectData;
            _stDataIdentifier = stDataIdentifier;
        }

        public string DataIdentifier
        {
            get 
            {
                return _stDataIdentifier; 
            }
        }

        /// <summary>
        /// This is settable so a handler can swap the payload; ManipulateIncomingObject returns the
        /// value it holds after every handler has run.
        /// </summary>
        public object ObjectData { get;  set; }

    }
}
