/*
 * Turns relation-type values into display text by looking up the resource key
 * "UserConfigurationItemRelationType." followed by the name that
 * UserConfigurationItemRelationType.GetName returns for the value.
 */
using System.Collections.Generic;
using CalsaVel.Support;
using CalsaVel.UI.Model;

namespace CalsaVel.UI.Localize
{
    public class UserConfigurationItemRelationTypeLocalizer
    {
        public IStringLocalizationHelper StringLocalizationHelper { private get; set; }

        private const string BASE_RES_KEY = "UserConfigurationItemRelationType.";

        public string Localize(string _value)
        {
            string name = BASE_RES_KEY + UserConfigurationItemRelationType.GetName(_value);

            return StringLocalizationHelper.GetDescription(name);
        }

        /// <summary>
        /// Pairs the raw value as StringId with its text, so LocalizedType.ValueMember binds the
        /// stored value and DisplayMember shows the translation.
        /// </summary>
        public LocalizedType GetLocalizedType(string _value)
        {
            string name = BASE_RES_KEY + UserConfigurationItemRelationType.GetName(_value);

            return new LocalizedType()
                        {
                            LocalizedText = StringLocalizationHelper.GetDescription(name),
                            StringId = _value
                        };
        }

        /// <summary>
        /// Both list methods follow the order of UserConfigurationItemRelationType.RelationTypes
        /// and do one lookup per value.
        /// </summary>
        public IList<string> GetRelationTypeList()
        {
            List<string> list = new List<string>();

            foreach (string value in UserConfigurationItemRelationType.RelationTypes)
            {
                list.Add(Localize(value));
            }

            return list;
        }

        public IList<LocalizedType> GetLocalizedTypeList()
        {
            List<LocalizedType> list = new List<LocalizedType>();

            foreach (string value in UserConfigurationItemRelationType.RelationTypes)
            {
                list.Add(GetLocalizedType(value));
            }

            return list;
        }
    }
}
