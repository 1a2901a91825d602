using Microsoft.EntityFrameworkCore.Storage;
using SoldeVex.ZentaRa.Product.Core.DataComponent;

namespace SoldeVex.ZentaRa.Product.Core.BusinessComponent
{
    /// <summary>
    /// Base of every business class: one data context for each instance and the transaction
    /// opened on that context's database.
    /// </summary>
    public class Base
    {
        public Base()
        {
            Db = new ZentaRaEntities();
        }

        public ZentaRaEntities Db { get; private set; }

        public IDbContextTransaction SolreraTransaction { get; private set; }

        public void SolreraBeginTransaction()
        {
            SolreraTransaction = Db.Database.BeginTransaction();
        }

        /// <summary>
        /// Disposes the transaction; one neither committed nor rolled back is rolled back.
        /// </summary>
        public void SolreraCloseTransaction()
        {
            if (SolreraTransaction != null)
            {
                SolreraTransaction.Dispose();
                SolreraTransaction = null;
            }
        }
    }
}
