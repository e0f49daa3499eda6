/*
 * Lists the owner class strings and checks whether a given string is one of them by scanning the
 * array from GetAll.
 */
using System;

namespace CalsaVel.Domain
{
    /// <summary>
    /// The Constants represent the owner classes for attachments and custom atrtibutes,
    /// used in the owner class columns of AttachmentHeader and CustomAttributeHeader.
    /// </summary>
    public static class OwnerClass
    {
        public const string CaseSolution = "CaseSolution";
        public const string Customer = "Customer";
        public const string Company = "Company";
        public const string CompanyRelation = "CompanyRelation";
        public const string SupportCase = "SupportCase";
        public const string Problem = "Problem";
        public const string ConfigurationItem = "ConfigurationItem";
        public const string UserConfigurationItem = "UserConfigurationItem";
        public const string SupportCaseConfigurationItem = "SupportCaseConfigurationItem";
        public const string ServiceCall = "ServiceCall";
        /// <summary>
        /// The stored value is "Contract", so IsKnownOwnerClass accepts that string, not
        /// "ServiceLevelAgreement".
        /// </summary>
        public const string ServiceLevelAgreement = "Contract";

        public static string[] GetAll()
        {
            // All eleven constants appear here, though not in declaration order; a new array is
            // built each call, so callers may change their copy.
            string[] ownerClasses = { Customer, Company, CompanyRelation, SupportCase, Problem, CaseSolution,
                                      ConfigurationItem, UserConfigurationItem, SupportCaseConfigurationItem, ServiceCall, ServiceLevelAgreement};
            return ownerClasses;
        }

        public static bool IsKnownOwnerClass(string _ownerClass)
        {
            string[] ownerClasses = GetAll();
            foreach (string ownerClass in ownerClasses)
            {
                // Calling Equals on the stored constant keeps a null argument from throwing, since
                // it just returns false; the match is case-sensitive.
                if(ownerClass.Equals(_ownerClass))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
