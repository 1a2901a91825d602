/*
 * EF Core context over a SQLite file, plus two set extensions that keep the older add and delete
 * call names. Every new context runs EnsureCreated, which builds the schema and inserts the
 * HasData parameter rows only when the database does not yet exist; an existing file is used as it
 * is. Adds and removes only change the change tracker until SaveChanges.
 */
using System;
using Microsoft.EntityFrameworkCore;

namespace SoldeVex.ZentaRa.Product.Core.DataComponent
{
    /// <summary>
    /// The product's data context, on the SQLite database that ZENTARA_CONNECTION names
    /// (default Data Source=ZentaRa.db). A new database gets its schema and the application
    /// parameter rows from this model the first time a context opens it.
    /// </summary>
    public class ZentaRaEntities : DbContext
    {
        public ZentaRaEntities()
        {
            // Runs on every construction, so each context made by a business call first checks
            // that the database exists.
            Database.EnsureCreated();
        }

        public DbSet<base_sys_user> base_sys_user { get; set; }
        public DbSet<base_sys_user_role> base_sys_user_role { get; set; }
        public DbSet<base_param_application> base_param_application { get; set; }
        public DbSet<log_sys_user> log_sys_user { get; set; }
        public DbSet<log_audit_password> log_audit_password { get; set; }
        public DbSet<hr_md_emp_md0001> hr_md_emp_md0001 { get; set; }
        public DbSet<hr_md_emp_md0002> hr_md_emp_md0002 { get; set; }

        public void AddTobase_sys_user(base_sys_user entity)
        {
            base_sys_user.Add(entity);
        }

        public void AddTobase_sys_user_role(base_sys_user_role entity)
        {
            base_sys_user_role.Add(entity);
        }

        public void DeleteObject(object entity)
        {
            Remove(entity);
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // Read each time a context is configured, so the environment variable must be set
            // before the first context is made.
            optionsBuilder.UseSqlite(Environment.GetEnvironmentVariable("ZENTARA_CONNECTION") ?? "Data Source=ZentaRa.db");
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Composite keys allow one row per employee and start date in a landscape; a second
            // row with the same three values fails on save.
            modelBuilder.Entity<hr_md_emp_md0001>().HasKey(a => new { a.landscape, a.emp_id, a.start_date });
            modelBuilder.Entity<hr_md_emp_md0002>().HasKey(a => new { a.landscape, a.emp_id, a.start_date });
            // Values are stored as strings: a minimum length of "8" rejects a five-character
            // password, and an expiry of "90" puts the password end date 90 days ahead, as the
            // Update test expects.
            modelBuilder.Entity<base_param_application>().HasData(
                Param("BASE_PWD_MIN_LENGTH", "8", "PWD001", "Password is too short"),
                Param("BASE_PWD_MAX_LENGTH", "20", "PWD002", "Password is too long"),
                Param("BASE_PWD_REGEX", "^(?=.*[A-Za-z])(?=.*[0-9]).+$", "PWD003", "Password must contain letters and digits"),
                Param("BASE_PWD_EXPIRED_DAY", "90", "PWD004", "Password has expired"),
                Param("BASE_PWD_HISTORY", "3", "PWD005", "Password was used recently"),
                Param("BASE_PWD_LOCK_NUM", "3", "PWD006", "Too many failed logons, user is locked"),
                Param("BASE_USERID_MIN_LENGTH", "4", "UID001", "User ID is too short"),
                Param("BASE_USERID_MAX_LENGTH", "12", "UID002", "User ID is too long"),
                Param("BASE_USERID_REGEX", "^[A-Za-z0-9_.]+$", "UID003", "User ID may hold only letters, digits, '_' and '.'"));
        }

        private static base_param_application Param(string name, string value, string errorCode, string message)
        {
            // Pairs each rule's value with the code and message reported when it is broken.
            return new base_param_application { param_name = name, param_value = value, error_code = errorCode, error_validation_message = message };
        }
    }

    /// <summary>
    /// The ObjectContext calls that the business classes make on a set.
    /// </summary>
    public static class ObjectSetExtensions
    {
        public static void AddObject<T>(this DbSet<T> set, T entity) where T : class
        {
            set.Add(entity);
        }

        public static void DeleteObject<T>(this DbSet<T> set, T entity) where T : class
        {
            set.Remove(entity);
        }
    }
}
