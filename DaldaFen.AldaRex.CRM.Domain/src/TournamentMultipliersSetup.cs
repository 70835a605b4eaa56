/*
 * Holds the ten multiplier levels of one tournament description, plus its rake and first
 * tournament number, and turns them into weighted coefficients. Items lists Item01 to Item10 in
 * order. Each Calculate method walks that list, weights a per-level value by Frequency and divides
 * by the total Frequency. The two participation lists are cached snapshots of the items'
 * DefaultParticipation and MaxFreeParticipation values.
 */
using DaldaFen.AldaRex.CRM.Domain.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class TournamentMultipliersSetup
    {
        public int Id { get; set; }
        public int DescId { get; set; }
        public decimal BuyinRake { get; set; }
        public long FirstTournNumber { get; set; }
        public DateTime? FirstTournDateTime { get; set; }
        public DateTime? LastTournDateTime { get; set; }
        public virtual TournamentDescription Description { get; set; }
        public virtual ICollection<TeamReportConfig> TeamReportConfigs { get; set; }
        public virtual ICollection<TournamentParticipationSetup> ParticipationSetups { get; set; }
        /// <summary>
        /// Each level starts as its own new item with default participation values, so a new setup
        /// has no null levels.
        /// </summary>
        public TournamentMultipliersItem Item01 { get; set; } = new TournamentMultipliersItem();
        public TournamentMultipliersItem Item02 { get; set; } = new TournamentMultipliersItem();
        public TournamentMultipliersItem Item03 { get; set; } = new TournamentMultipliersItem();
        public TournamentMultipliersItem Item04 { get; set; } = new TournamentMultipliersItem();
        public TournamentMultipliersItem Item05 { get; set; } = new TournamentMultipliersItem();
        public TournamentMultipliersItem Item06 { get; set; } = new TournamentMultipliersItem();
        public TournamentMultipliersItem Item07 { get; set; } = new TournamentMultipliersItem();
        public TournamentMultipliersItem Item08 { get; set; } = new TournamentMultipliersItem();
        public TournamentMultipliersItem Item09 { get; set; } = new TournamentMultipliersItem();
        public TournamentMultipliersItem Item10 { get; set; } = new TournamentMultipliersItem();

        public TournamentMultipliersSetup()
        {
            TeamReportConfigs = new List<TeamReportConfig>();
            ParticipationSetups = new List<TournamentParticipationSetup>();
        }

        /// <summary>
        /// Built on the first read of Items and kept afterward.
        /// </summary>
        private List<TournamentMultipliersItem> _items;
        /// <summary>
        /// The list holds the item objects present at the first read. Later edits to Item03's
        /// properties show through, but assigning a new object to Item03 afterward does not change
        /// Items.
        /// </summary>
        public List<TournamentMultipliersItem> Items
        {
            get
            {
                if (_items == null)
                {
                    _items = new List<TournamentMultipliersItem> { Item01, Item02, Item03, Item04, Item05, Item06, Item07, Item08, Item09, Item10 };
                }

                return _items;
            }
        }

        /// <summary>
        /// Cached on first read, so later DefaultParticipation edits on the items are not reflected
        /// here. CalculateDefaultTbaCoefficient reads the items directly instead.
        /// </summary>
        private MultiplierParticipationList _defaultParticipationList;
        public MultiplierParticipationList DefaultParticipationList
        {
            get
            {
                if (_defaultParticipationList == null)
                {
                    _defaultParticipationList = new MultiplierParticipationList
                    {
                        MultParticipation01 = Items[0].DefaultParticipation,
                        MultParticipation02 = Items[1].DefaultParticipation,
                        MultParticipation03 = Items[2].DefaultParticipation,
                        MultParticipation04 = Items[3].DefaultParticipation,
                        MultParticipation05 = Items[4].DefaultParticipation,
                        MultParticipation06 = Items[5].DefaultParticipation,
                        MultParticipation07 = Items[6].DefaultParticipation,
                        MultParticipation08 = Items[7].DefaultParticipation,
                        MultParticipation09 = Items[8].DefaultParticipation,
                        MultParticipation10 = Items[9].DefaultParticipation
                    };
                }

                return _defaultParticipationList;
            }
        }

        /// <summary>
        /// Built from MaxFreeParticipation on first read and cached the same way as the default
        /// list.
        /// </summary>
        private MultiplierParticipationList _maxFreeParticipationList;
        public MultiplierParticipationList MaxFreeParticipationList
        {
            get
            {
                if (_maxFreeParticipationList == null)
                {
                    _maxFreeParticipationList = new MultiplierParticipationList
                    {
                        MultParticipation01 = Items[0].MaxFreeParticipation,
                        MultParticipation02 = Items[1].MaxFreeParticipation,
                        MultParticipation03 = Items[2].MaxFreeParticipation,
                        MultParticipation04 = Items[3].MaxFreeParticipation,
                        MultParticipation05 = Items[4].MaxFreeParticipation,
                        MultParticipation06 = Items[5].MaxFreeParticipation,
                        MultParticipation07 = Items[6].MaxFreeParticipation,
                        MultParticipation08 = Items[7].MaxFreeParticipation,
                        MultParticipation09 = Items[8].MaxFreeParticipation,
                        MultParticipation10 = Items[9].MaxFreeParticipation
                    };
                }

                return _maxFreeParticipationList;
            }
        }

        /// <summary>
        /// Frequency-weighted average of Multiplier() × DefaultParticipation. Take level 1 at M 6,
        /// F 0.5, P 1.0, level 2 (counts 2+1+1) at M 4, F 0.5, P 0.5, and all other levels at F 0.
        /// The sum is 3 + 1 = 4 over a total frequency of 1, giving 4. When every Frequency is 0,
        /// the double division returns NaN rather than throwing.
        /// </summary>
        public double CalculateDefaultTbaCoefficient()
        {
            double denominator = 0.0d;
            for (int i = 0; i < Items.Count; i++)
            {
                denominator += Items[i].Multiplier() * Items[i].Frequency * (double)Items[i].DefaultParticipation;
            }

            return denominator / Items.Sum(x => x.Frequency);
        }

        /// <summary>
        /// Computes the same average with the caller's participation in place of
        /// DefaultParticipation. participation.Items must have an entry at each index below
        /// Items.Count.
        /// </summary>
        public double CalculateTbaCoefficient(MultiplierParticipationList participation)
        {
            double denominator = 0.0d;
            for (int i = 0; i < Items.Count; i++)
            {
                denominator += Items[i].Multiplier() * Items[i].Frequency * (double)participation.Items[i];
            }

            return denominator / Items.Sum(x => x.Frequency);
        }

        /// <summary>
        /// Uses FirstPlaceBuyinsCount alone instead of Multiplier(). In the example above, with
        /// first-place counts 3 and 2, this gives 1.5 + 0.5 = 2.
        /// </summary>
        public double CalculateTbaAdjustedCoefficient(MultiplierParticipationList participation)
        {
            double denominator = 0.0d;
            for (int i = 0; i < Items.Count; i++)
            {
                denominator += Items[i].FirstPlaceBuyinsCount * Items[i].Frequency * (double)participation.Items[i];
            }

            return denominator / Items.Sum(x => x.Frequency);
        }

        /// <summary>
        /// Drops the participation factor, which equals CalculateTbaCoefficient with every
        /// participation at 1. The example gives 6 × 0.5 + 4 × 0.5 = 5.
        /// </summary>
        public double CalculateTbaTopJackCoefficient()
        {
            double denominator = 0.0d;
            for (int i = 0; i < Items.Count; i++)
            {
                denominator += Items[i].Multiplier() * Items[i].Frequency;
            }

            return denominator / Items.Sum(x => x.Frequency);
        }

        /// <summary>
        /// Weights first-place counts by frequency only: 3 × 0.5 + 2 × 0.5 = 2.5 in the example.
        /// </summary>
        public double CalculateTbaTopJackAdjustedCoefficient()
        {
            double denominator = 0.0d;
            for (int i = 0; i < Items.Count; i++)
            {
                denominator += Items[i].FirstPlaceBuyinsCount * Items[i].Frequency;
            }

            return denominator / Items.Sum(x => x.Frequency);
        }

        /// <summary>
        /// Copies Id, DescId, BuyinRake and FirstTournNumber and clones each level, so editing the
        /// copy's items leaves this setup untouched. FirstTournDateTime, LastTournDateTime and
        /// Description stay null, and the collections come from the constructor as empty lists. The
        /// copy builds its own Items and participation caches from the cloned levels.
        /// </summary>
        public TournamentMultipliersSetup Clone()
        {
            return new TournamentMultipliersSetup
            {
                Id = Id,
                DescId = DescId,
                BuyinRake = BuyinRake,
                FirstTournNumber = FirstTournNumber,

                Item01 = Item01.Clone(),
                Item02 = Item02.Clone(),
                Item03 = Item03.Clone(),
                Item04 = Item04.Clone(),
                Item05 = Item05.Clone(),
                Item06 = Item06.Clone(),
                Item07 = Item07.Clone(),
                Item08 = Item08.Clone(),
                Item09 = Item09.Clone(),
                Item10 = Item10.Clone()
            };
        }
    }
}
