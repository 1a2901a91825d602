/*
 * Treats two V_UserApprovalDataChanges rows as equal when their field_name strings match
 * ordinally, ignoring user_id and both values.
 */
using System;
using System.Collections.Generic;

namespace SoldeVex.ZentaRa.Product.HR.Administration.Entities
{
    public class V_DistinctFieldName : IEqualityComparer<V_UserApprovalDataChanges>
    {

        public bool Equals(V_UserApprovalDataChanges x, V_UserApprovalDataChanges y)
        {
            // A null field_name on x throws here, and GetHashCode throws for it too.
            return x.field_name.Equals(y.field_name);
        }

        public int GetHashCode(V_UserApprovalDataChanges obj)
        {
            return obj.field_name.GetHashCode();
        }

    }

}
