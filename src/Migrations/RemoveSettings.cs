using System;
using System.CodeDom.Compiler;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Resources;

namespace Sellerix.UserFeedbacks.DAL.Repository.NpgsqlEF.Migrations
{
    [GeneratedCode("EntityFramework.Migrations", "6.4.4")]
    public sealed class RemoveSettings : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(RemoveSettings));
        
        string IMigrationMetadata.Id
        {
            get { return "202306301231499_RemoveSettings"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up()
        {
            DropTable("dbo.CustomSettings");
        }
        
        public override void Down()
        {
            CreateTable(
                "dbo.CustomSettings",
                c => new
                    {
                        Key = c.Short(nullable: false),
                        Value = c.String(),
                    })
                .PrimaryKey(t => t.Key);
            
        }
    }
}
