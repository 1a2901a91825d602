/*
 * Reads the application parameter rows once and exposes nine named password and user-ID rules as
 * properties. The constructor turns Db.base_param_application into a list held in data. Each
 * property then searches that list for the row whose param_name matches the property's own name.
 * It returns the whole row, not a parsed number or pattern. StatusUser is a separate enum of
 * user-status values, with All at zero.
 */
using SoldeVex.ZentaRa.Product.HR.Administration.Interfaces;
using SoldeVex.ZentaRa.Product.Core.BusinessComponent;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using System.Collections.Generic;
using System.Linq;

namespace SoldeVex.ZentaRa.Product.HR.Administration.Implementation
{
    public class UserAdministrationConfig : Base
    {
        /// <summary>
        /// Built once in the constructor, so creating an instance triggers the read and every
        /// property lookup afterwards searches this in-memory list.
        /// </summary>
        List<base_param_application> data;

        public UserAdministrationConfig()
        {
            data = Db.base_param_application.ToList();
        }

        public base_param_application BASE_PWD_MAX_LENGTH
        {
            get
            {
                // SingleOrDefault returns null when no row has this name and throws
                // InvalidOperationException when two or more rows do; the other eight properties
                // behave the same way.
                return data.SingleOrDefault(a => a.param_name == "BASE_PWD_MAX_LENGTH");
            }
        }

        public base_param_application BASE_PWD_MIN_LENGTH
        {
            get
            {
                return data.SingleOrDefault(a => a.param_name == "BASE_PWD_MIN_LENGTH");
            }
        }

        public base_param_application BASE_PWD_REGEX
        {
            get
            {
                return data.SingleOrDefault(a => a.param_name == "BASE_PWD_REGEX");
            }
        }

        public base_param_application BASE_PWD_EXPIRED_DAY
        {
            get
            {
                return data.SingleOrDefault(a => a.param_name == "BASE_PWD_EXPIRED_DAY");
            }
        }

        public base_param_application BASE_PWD_HISTORY
        {
            get
            {
                return data.SingleOrDefault(a => a.param_name == "BASE_PWD_HISTORY");
            }
        }

        public base_param_application BASE_PWD_LOCK_NUM
        {
            get
            {
                return data.SingleOrDefault(a => a.param_name == "BASE_PWD_LOCK_NUM");
            }
        }

        public base_param_application BASE_USERID_MAX_LENGTH
        {
            get
            {
                return data.SingleOrDefault(a => a.param_name == "BASE_USERID_MAX_LENGTH");
            }
        }

        public base_param_application BASE_USERID_MIN_LENGTH
        {
            get
            {
                return data.SingleOrDefault(a => a.param_name == "BASE_USERID_MIN_LENGTH");
            }
        }

        public base_param_application BASE_USERID_REGEX
        {
            get
            {
                return data.SingleOrDefault(a => a.param_name == "BASE_USERID_REGEX");
            }
        }
    }

    public enum StatusUser
    {
        /// <summary>
        /// Explicit values keep each member's number fixed even if members are reordered.
        /// </summary>
        All = 0,
        Active = 1,
        NonActive = 2,
        Locked = 3
    }
}
