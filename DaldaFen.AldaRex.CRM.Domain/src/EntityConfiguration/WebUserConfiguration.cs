/*
 * Maps the WebUser entity onto the web_users table with Entity Framework's fluent API. Each
 * property gets an explicit snake_case column name, and some columns also get a length cap, a
 * required flag or a nullable flag. Email and Username each carry a unique index, RowVersion acts
 * as the optimistic concurrency token, and Id is the key.
 */
using System;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.Infrastructure.Annotations;

namespace   DaldaFen.AldaRex.CRM.Domain.EntityConfiguration
{
    public class WebUserConfiguration : EntityTypeConfiguration<WebUser>
    {
        public WebUserConfiguration()
        {
            ToTable("web_users");
            Property(p => p.Id).HasColumnName("id");
            // Required and capped at 255 characters. The unique index makes the database reject a
            // second row with the same email, and the username line below does the same for
            // usernames.
            Property(p => p.Email).HasColumnName("email").HasMaxLength(255).IsRequired().HasColumnAnnotation("Index", new IndexAnnotation(new IndexAttribute() { IsUnique = true }));
            Property(p => p.Username).HasColumnName("username").HasMaxLength(255).IsRequired().HasColumnAnnotation("Index", new IndexAnnotation(new IndexAttribute() { IsUnique = true })); ;
            // Password and Salt must both be present for a row to save, and each is capped at 255
            // characters.
            Property(p => p.Password).HasColumnName("password").HasMaxLength(255).IsRequired();
            Property(p => p.Salt).HasColumnName("salt").HasMaxLength(255).IsRequired();
            Property(p => p.Roles).HasColumnName("roles");
            Property(p => p.CreateDate).HasColumnName("create_date");
            Property(p => p.RecoverToken).HasColumnName("recover_token").HasMaxLength(255);
            Property(p => p.ActivationToken).HasColumnName("activation_token").HasMaxLength(255);
            Property(p => p.EmailToken).HasColumnName("email_token").HasMaxLength(255);
            Property(p => p.FirstName).HasColumnName("first_name").HasMaxLength(255);
            Property(p => p.LastName).HasColumnName("last_name").HasMaxLength(255);
            // IsOptional lets these columns hold null, so code that reads them must handle a
            // missing value.
            Property(p => p.Balance).HasColumnName("balance").IsOptional();
            Property(p => p.Coach).HasColumnName("coach");
            Property(p => p.PlayLimit).HasColumnName("play_limit");
            // Sex is required and capped at 40 characters, which is tighter than the 255 used
            // elsewhere.
            Property(p => p.Sex).HasColumnName("sex").HasMaxLength(40).IsRequired();
            Property(p => p.LastAgent).HasColumnName("last_user_agent").HasMaxLength(255);
            Property(p => p.LastIP).HasColumnName("last_ip").HasMaxLength(255);
            Property(p => p.LastLogin).HasColumnName("last_login").IsOptional();
            Property(p => p.LastActivity).HasColumnName("last_activity").IsOptional();
            Property(p => p.LoggedIn).HasColumnName("logged_in");
            Property(p => p.Enabled).HasColumnName("enabled");
            Property(p => p.Banned).HasColumnName("banned");
            Property(p => p.AvatarName).HasColumnName("avatar_name").HasMaxLength(255);
            Property(p => p.UpdatedAt).HasColumnName("updated_at").IsOptional();
            Property(p => p.GoogleDrive).HasColumnName("google_drive").HasMaxLength(255);
            Property(p => p.TrainingRoom).HasColumnName("training_room").HasMaxLength(255);
            // CreatedBy allows at most 100 characters.
            Property(p => p.CreatedBy).HasColumnName("created_by").HasMaxLength(100);
            Property(p => p.CrmUserId).HasColumnName("crm_user_id").IsOptional();
            Property(p => p.Status).HasColumnName("status");
            Property(p => p.StatusChanged).HasColumnName("status_changed").IsOptional();
            Property(p => p.StepQuestionnaire).HasColumnName("step_questionnaire");
            Property(p => p.Abi).HasColumnName("abi").IsOptional();
            Property(p => p.GamesMonth).HasColumnName("games_month");
            Property(p => p.Graphic1).HasColumnName("graphic1");
            Property(p => p.Graphic2).HasColumnName("graphic2");
            Property(p => p.Promocode).HasColumnName("promocode").HasMaxLength(255);
            // About and the two verf_file columns have no length cap, so their size follows the
            // provider's default for their type.
            Property(p => p.About).HasColumnName("about");
            Property(p => p.VerfFile1).HasColumnName("verf_file1");
            Property(p => p.VerfFile2).HasColumnName("verf_file2");
            Property(p => p.Google2FASecret).HasColumnName("google2fa_secret").HasMaxLength(255);

            // No column name is given, so the default is used. On update, Entity Framework adds
            // the original value to the WHERE clause and throws a concurrency exception when no
            // row matches, which happens when another write changed the row first.
            Property(p => p.RowVersion).IsRowVersion();
            HasKey(p => p.Id);
        }
    }
}
