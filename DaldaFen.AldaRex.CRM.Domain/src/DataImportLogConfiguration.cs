/*
 * Maps import log entries onto the data_import_log table for Entity Framework 6, with snake_case
 * column names and Id as the key.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    internal class DataImportLogConfiguration : EntityTypeConfiguration<DataImportLog>
    {
        public DataImportLogConfiguration()
        {
            ToTable("data_import_log");
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.DateTime).HasColumnName("date_time");
            Property(p => p.DataImportType).HasColumnName("import_type");
            Property(p => p.DataImportSource).HasColumnName("import_source");
            Property(p => p.DataImportStatus).HasColumnName("import_status");
            // Screen name and file name are nullable and limited to 255 characters, so an entry
            // need not name a player or a file; details and errors are nullable with no length
            // limit.
            Property(p => p.ScreenName).HasColumnName("screen_name").HasMaxLength(255).IsOptional();
            Property(p => p.FileName).HasColumnName("file_name").HasMaxLength(255).IsOptional();
            Property(p => p.FileLength).HasColumnName("file_size").IsOptional();
            Property(p => p.Details).HasColumnName("details").IsOptional();
            Property(p => p.Errors).HasColumnName("errors").IsOptional();

            HasKey(p => p.Id);
        }
    }
}
