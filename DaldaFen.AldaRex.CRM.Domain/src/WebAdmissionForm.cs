/*
 * Stores one admission form entry: Name, PsName, About, Email, Skype, CoachingType, CoachName and
 * CreateDate. Nothing here sets CreateDate, so it stays DateTime.MinValue unless assigned.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DaldaFen.AldaRex.CRM.Domain
{   
    public class WebAdmissionForm
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string PsName { get; set; }
        public string About { get; set; }
        public string Email { get; set; }
        public string Skype { get; set; }
        public string CoachingType { get; set; }
        public string CoachName { get; set; }
        public DateTime CreateDate { get; set; }
    }    
}
