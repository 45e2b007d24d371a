/*
 * Maps user feedback records, their one-to-one email data and per-user sync flags onto tables in
 * the "dbo" schema of a PostgreSQL database through Entity Framework Core with Npgsql. The model
 * configuration fixes table, key and constraint names explicitly instead of relying on
 * conventions. The context also serves as the feedback unit of work, and it turns name/value
 * dictionaries into Npgsql parameters.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Npgsql;
using Sellerix.DAL.Repositories.Core.DbHelper;
using Sellerix.UserFeedbacks.DAL.Models;
using Sellerix.UserFeedbacks.DAL.Repository.Base;

namespace Sellerix.UserFeedbacks.DAL.Repository.NpgsqlEF.DBHelpers
{
    public class NpgsqlEFContext : BaseEntityContext, INpgsqlEFContext, IUserFeedbackUnitOfWork
    {
        public NpgsqlEFContext(DbContextOptions<NpgsqlEFContext> options, ILogger<NpgsqlEFContext> logger)
            : base(options, logger)
        {
        }

        /// <summary>
        /// The null-forgiving initializers only silence nullable warnings; EF Core assigns these
        /// DbSet properties when the context is constructed.
        /// </summary>
        public DbSet<UserIsSync> UserIsSyncs { get; set; } = null!;
        public DbSet<UserFeedback> UserFeedbacks { get; set; } = null!;
        public DbSet<EmailData> EmailDatas { get; set; } = null!;

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<EmailData>(entity =>
            {
                // EmailData uses the feedback's id as its own primary key, so each feedback has at
                // most one email row.
                entity.HasKey(e => e.UserFeedbackId)
                    .HasName("PK_dbo.EmailDatas");

                entity.ToTable("EmailDatas", "dbo");

                entity.HasIndex(e => e.UserFeedbackId, "EmailDatas_IX_UserFeedbackId");

                // The database never generates this key; the caller must set it to the owning
                // feedback's id before inserting.
                entity.Property(e => e.UserFeedbackId).ValueGeneratedNever();

                entity.HasOne(d => d.UserFeedback)
                    .WithOne(p => p.EmailData)
                    .HasForeignKey<EmailData>(d => d.UserFeedbackId)
                    .HasConstraintName("FK_dbo.EmailDatas_dbo.UserFeedbacks_UserFeedbackId");
            });

            modelBuilder.Entity<UserFeedback>(entity =>
            {
                entity.HasKey(e => e.Id)
                    .HasName("PK_dbo.UserFeedbacks");

                entity.ToTable("UserFeedbacks", "dbo");

                // ClientLogStatusType stays on the entity class but has no column, so it is
                // neither saved nor loaded.
                entity.Ignore(e => e.ClientLogStatusType);

                // Both text columns are limited to 2048 characters.
                entity.Property(e => e.AdminComment).HasMaxLength(2048);

                entity.Property(e => e.Message).HasMaxLength(2048);
            });

            modelBuilder.Entity<UserIsSync>(entity =>
            {
                entity.HasKey(e => e.UserId)
                    .HasName("PK_dbo.UserIsSyncs");

                entity.ToTable("UserIsSyncs", "dbo");

                // UserId is supplied by the caller rather than generated.
                entity.Property(e => e.UserId).ValueGeneratedNever();
            });
        }

        /// <summary>
        /// Each dictionary entry becomes one NpgsqlParameter named by its key, in the dictionary's
        /// enumeration order; an empty dictionary yields an empty array.
        /// </summary>
        protected override object[] CreateParameters(Dictionary<string, object> dictionary)
            => dictionary.Select(x => new NpgsqlParameter(x.Key, x.Value)).ToArray();
    }
}
