/*
 * Checks the user-admin form fields in a fixed order and stops at the first failure, putting a
 * text for the user into message and returning false. On success it returns true and leaves
 * message untouched. The order is user ID, then the password rules, then first name and both logon
 * validity bounds, and finally that the start does not lie after the end. Dates may arrive as
 * dd/MM/yyyy text or as a plain number, and both are turned into integers before they are
 * compared.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using SoldeVex.Core.Utility;
using SoldeVex.Core.Utility.Interfaces;
using SoldeVex.ZentaRa.Product.Core.BusinessComponent;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;

namespace SoldeVex.ZentaRa.Product.HR.Administration.Implementation
{
    public class FieldValidationUserAdmin : Base
    {
        public FieldValidationUserAdmin()
            : base()
        {
        }

        public bool ValidateFieldUserMandatory(string flagCommand, string userid , string password , string re_typepwd , string firstName , string valid_from , string valid_through , ref string message)
        {
            if (string.IsNullOrEmpty(userid))
            {
                message = "Enter User ID";
                return false;
            }
            else if (flagCommand == "ADD")
            {
                // Only the ADD command requires a password; for any other command an empty
                // password passes, and only a non-empty one must match re_typepwd.
                if (string.IsNullOrEmpty(password))
                {
                    message = "Enter Password";
                    return false;
                }

                if (!string.IsNullOrEmpty(password))
                {
                    if (password != re_typepwd)
                    {
                        message = "Invalid Re-Type Password";
                        return false;
                    }
                }

            }

            // Runs for every command, so a non-ADD call that supplies a password must repeat it
            // exactly in re_typepwd; the comparison is case-sensitive.
            if (!string.IsNullOrEmpty(password))
            {
                if (password != re_typepwd)
                {
                    message = "Invalid Re-Type Password";
                    return false;
                }
            }

            if (string.IsNullOrEmpty(firstName))
            {
                message = "Enter First Name";
                return false;
            }
            else if (string.IsNullOrEmpty(valid_from))
            {
                message = "Enter Logon Valid From";
                return false;
            }
            else if (string.IsNullOrEmpty(valid_through))
            {
                message = "Enter Logon Valid Through";
                return false;
            } else
            {
                // A date that is neither dd/MM/yyyy nor a yyyyMMdd number is refused here.
                try
                {
                    int validFrom = 0;
                    if (valid_from.Contains("/"))
                    {
                        // A value containing a slash is read as dd/MM/yyyy and converted through
                        // DateUtil into the same integer form as the plain-number input.
                        validFrom = DateUtil.DateTimeToSAPDate(DateUtil.StringDateToDateTime("/", DateFormat.DD_MM_YYYY, valid_from));
                    }
                    else
                    {
                        validFrom = Convert.ToInt32(valid_from);

                    }

                    int validThrough = 0;
                    if (valid_through.Contains("/"))
                    {
                        validThrough = DateUtil.DateTimeToSAPDate(DateUtil.StringDateToDateTime("/", DateFormat.DD_MM_YYYY, valid_through));
                    }
                    else
                    {
                        validThrough = Convert.ToInt32(valid_through);

                    }

                    // Both bounds are plain integers here, so equal values pass; for example
                    // validFrom 200 with validThrough 100 fails with the message below.
                    if (validFrom > validThrough)
                    {
                        message = "Error Date , Valid From can't more than Valid Through ";
                        return false;
                    }

                }
                catch (FormatException)
                {
                    message = "Invalid Date Format";
                    return false;
                }
            }

            return true;
        }


    }
}
