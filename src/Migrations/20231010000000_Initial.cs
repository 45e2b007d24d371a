/*
 * Creates the dbo schema and its three tables: user feedbacks with a database-generated id, one
 * sync flag per user, and one e-mail data row per feedback. The schema comes first because every
 * table is created in it. UserFeedbacks comes before EmailDatas because the foreign key of
 * EmailDatas names it. A test checks the key, foreign key and index names against the model, so
 * changing one here needs the same change in the model.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using Sellerix.UserFeedbacks.DAL.Repository.NpgsqlEF.DBHelpers;

#nullable disable

namespace Sellerix.UserFeedbacks.DAL.Repository.NpgsqlEF.Migrations
{
    /// <summary>
    /// Creates the tables that NpgsqlEFContextModelSnapshot describes.
    /// </summary>
    [DbContext(typeof(NpgsqlEFContext))]
    [Migration("20231010000000_Initial")]
    public class Initial : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.EnsureSchema(
                name: "dbo");

            // Id is an identity by default, so the database assigns it on insert. Message and
            // AdminComment are limited to 2048 characters, and the one-byte status is kept as
            // smallint because PostgreSQL has no one-byte integer.
            migrationBuilder.CreateTable(
                name: "UserFeedbacks",
                schema: "dbo",
                columns: table => new
                {
                    Id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    UserId = table.Column<long>(type: "bigint", nullable: false),
                    UserName = table.Column<string>(type: "text", nullable: true),
                    AdminComment = table.Column<string>(type: "character varying(2048)", maxLength: 2048, nullable: true),
                    ClientLogStatus = table.Column<byte>(type: "smallint", nullable: false),
                    Message = table.Column<string>(type: "character varying(2048)", maxLength: 2048, nullable: true),
                    LogBytes = table.Column<byte[]>(type: "bytea", nullable: true),
                    Created = table.Column<int>(type: "integer", nullable: false),
                    Email = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_dbo.UserFeedbacks", x => x.Id);
                });

            // Keyed by UserId alone, so a user has at most one flag.
            migrationBuilder.CreateTable(
                name: "UserIsSyncs",
                schema: "dbo",
                columns: table => new
                {
                    UserId = table.Column<long>(type: "bigint", nullable: false),
                    IsSync = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_dbo.UserIsSyncs", x => x.UserId);
                });

            migrationBuilder.CreateTable(
                name: "EmailDatas",
                schema: "dbo",
                columns: table => new
                {
                    UserFeedbackId = table.Column<long>(type: "bigint", nullable: false),
                    SendCount = table.Column<short>(type: "smallint", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_dbo.EmailDatas", x => x.UserFeedbackId);
                    // Cascade deletes a feedback's e-mail data row together with the feedback,
                    // even when the delete bypasses Entity Framework.
                    table.ForeignKey(
                        name: "FK_dbo.EmailDatas_dbo.UserFeedbacks_UserFeedbackId",
                        column: x => x.UserFeedbackId,
                        principalSchema: "dbo",
                        principalTable: "UserFeedbacks",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // The schema test compares this database with one built from the model, so the model
            // must declare this index too.
            migrationBuilder.CreateIndex(
                name: "EmailDatas_IX_UserFeedbackId",
                schema: "dbo",
                table: "EmailDatas",
                column: "UserFeedbackId");
        }
    }
}
