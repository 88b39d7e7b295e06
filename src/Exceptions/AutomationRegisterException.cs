/*
 * Exception for automation registration failures, derived from AutomationFacadeBaseException. Its
 * four constructors pass straight to the base, including the serialization constructor used when a
 * serialized instance is rebuilt.
 */
using System;

namespace torneTec.Veos.Components.AutomationFacade.Exceptions
{
    [Serializable]
    public class AutomationRegisterException : AutomationFacadeBaseException
    {
        public AutomationRegisterException()
            : base()
        {

        }

        public AutomationRegisterException(string message)
            : base(message)
        {

        }

        public AutomationRegisterException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
           : base(info, context)
        {

        }

        public AutomationRegisterException(string message, Exception innerException)
            : base(message, innerException)
        {

        }

    }
}
