/*
 * Translates values between an entity enum type and an automation enum type in either direction.
 * Both lookups take the dictionary from the shared enums list whose runtime type is exactly
 * Dictionary<TEntityEnumType, TAutomationEnumType>. They scan its pairs linearly and return the
 * first match. If no dictionary or no pair matches, they throw a plain Exception that names the
 * enum type and value.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using torneTec.Veos.Components.AutomationFacade.Constants;

namespace torneTec.Veos.Components.AutomationFacade.Core
{
    internal static class AutomationEnumHelper
    {
        static List<IDictionary> enums = new List<IDictionary>();

        /// <summary>
        /// This is a reverse lookup by value: if several keys map to the same automation value, the
        /// key met first in dictionary enumeration order wins.
        /// </summary>
        internal static TEntityEnumType GetEntityEnum<TEntityEnumType, TAutomationEnumType>(TAutomationEnumType automationEnum)
        {
            Dictionary<TEntityEnumType, TAutomationEnumType> enumDict = FindDictionary<TEntityEnumType, TAutomationEnumType>();
            if (enumDict != null)
            {
                foreach (KeyValuePair<TEntityEnumType, TAutomationEnumType> keyPair in enumDict)
                {
                    if (keyPair.Value.Equals(automationEnum))
                    {
                        return keyPair.Key;
                    }
                }
            }

            throw new Exception(string.Format("The enum type '{0}.{1}' is not supported.", typeof(TAutomationEnumType).ToString(), automationEnum.ToString()));
        }

        internal static TAutomationEnumType GetAutomationEnum<TEntityEnumType, TAutomationEnumType>(TEntityEnumType entityEnum)
        {
            Dictionary<TEntityEnumType, TAutomationEnumType> enumDict = FindDictionary<TEntityEnumType, TAutomationEnumType>();
            if (enumDict != null)
            {
                foreach (KeyValuePair<TEntityEnumType, TAutomationEnumType> keyPair in enumDict)
                {
                    if (keyPair.Key.Equals(entityEnum))
                    {
                        return keyPair.Value;
                    }
                }
            }

            throw new Exception(string.Format("The enum type '{0}.{1}' is not supported.", typeof(TEntityEnumType).ToString(), entityEnum.ToString()));
        }

        private static void LoadDictionaries()
        {

        }

        private static Dictionary<TEntityEnumType, TAutomationEnumType> FindDictionary<TEntityEnumType, TAutomationEnumType>()
        {
            //To make sure all enums are initialized
            LoadDictionaries();

            foreach (IDictionary entityAutomationDictionary in enums)
            {
                // The type must match exactly, so one dictionary serves both directions, and a
                // Dictionary<TAutomationEnumType, TEntityEnumType> is never found under these type
                // arguments.
                if (entityAutomationDictionary.GetType() == typeof(Dictionary<TEntityEnumType, TAutomationEnumType>))
                {
                    return entityAutomationDictionary as Dictionary<TEntityEnumType, TAutomationEnumType>;
                }
            }

            return null;
        }


    }
}
