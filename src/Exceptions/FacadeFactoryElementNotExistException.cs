using System;

using torneTec.Veos.Components.AutomationFacade.Properties;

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

        /// <summary>
        /// This constructor always throws, so deserializing this exception raises a general
        /// Exception in its place.
        /// </summary>
        public FacadeFactoryElementNotExistException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            throw new Exception(Resources.ElementTypeNotExist + context.ToString());
        }

        /// <summary>
        /// This overload also always throws a general Exception, so it cannot be used to wrap an
        /// inner exception.
        /// </summary>
        public FacadeFactoryElementNotExistException(string message, Exception innerException)
            : base(message, innerException)
        {
            throw new Exception(Resources.ElementTypeNotExist);
        }
    }
}
