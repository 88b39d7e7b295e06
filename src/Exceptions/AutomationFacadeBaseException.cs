/*
 * Common abstract base for the facade's exceptions, so callers can catch them all with one type.
 * It offers the four usual constructors, including the serialization one that a serializable
 * exception needs to be rebuilt.
 */
using System;

namespace torneTec.Veos.Components.AutomationFacade.Exceptions
{
    [Serializable]
    public abstract class AutomationFacadeBaseException : Exception
    {
        protected AutomationFacadeBaseException()
            : base()
        {

        }

        protected AutomationFacadeBaseException(string message)
            : base(message)
        {

        }

        protected AutomationFacadeBaseException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {

        }

        protected AutomationFacadeBaseException(string message, Exception innerException)
            : base(message, innerException)
        {

        }

    }
}
