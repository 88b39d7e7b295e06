/*
 * Thrown by AutomationFacadeFactory when an entity's runtime type has no matching automation
 * wrapper; catching AutomationFacadeBaseException also catches it. Its four constructors, the
 * serialization one included, simply forward to the base.
 */
using System;

namespace torneTec.Veos.Components.AutomationFacade.Exceptions
{
    [Serializable]
    public class FacadeFactoryElementNotExistException : AutomationFacadeBaseException
    {
        public FacadeFactoryElementNotExistException()
            : base()
        {

        }

        public FacadeFactoryElementNotExistException(string message)
            : base(message)
        {

        }

        public FacadeFactoryElementNotExistException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {

        }

        public FacadeFactoryElementNotExistException(string message, Exception innerException)
            : base(message, innerException)
        {

        }
    }
}
