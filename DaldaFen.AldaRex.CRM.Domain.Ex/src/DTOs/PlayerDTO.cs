/*
 * Describes a player only by their list of screen names.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.DTOs
{
    public class PlayerDTO
    {
        public List<ScreenNameDTO> ScreenNames { get; set; }
    }
}
