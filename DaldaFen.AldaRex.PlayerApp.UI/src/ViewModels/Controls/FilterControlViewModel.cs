/*
 * Maintains a checkable tree of tournament filters for a popup, nested as poker room, discipline,
 * starting stack size and buy-in. UpdateFiltersList rebuilds the tree from a tournament list and
 * carries over the checked state of each node that still matches. It swaps the new tree into
 * Filters only when nodes were added or dropped. Every node is a DevExpress POCO view model, so a
 * change to IsChecked runs UpdateState, which recomputes visibility and cascades down to the
 * children. Closing the popup raises FiltersChangedEvent with a copy of the filter list and the
 * currency flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.PlayerApp.UI.Business;
using HandHistories.Objects.GameDescription;
using MoreLinq;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Controls
{
    using DevExpress.Mvvm.POCO;

    public class FilterControlViewModel
    {
        /// <summary>
        /// Starts with an empty handler, so raising the event never needs a null check.
        /// </summary>
        public event EventHandler<FiltersChangedArgs> FiltersChangedEvent = (c, d) => { };

        /// <summary>
        /// ViewModelSource builds the runtime subclass that adds change notification to the virtual
        /// properties, which is why the constructor is protected.
        /// </summary>
        public static FilterControlViewModel Create()
        {
            return ViewModelSource.Create(() => new FilterControlViewModel());
        }

        protected FilterControlViewModel()
        {
            // Starts empty, so the first UpdateFiltersList call with any non-empty tournament list
            // treats every node as new and reports a change.
            Filters = new List<Filter>();
        }

        protected virtual IMessageBoxService MessageBoxService { get { return null; } }

        protected virtual IDispatcherService DispatcherService { get { return null; } }

        /// <summary>
        /// Under the POCO convention, OnShowPopupChanged runs after each change of this property.
        /// </summary>
        public virtual bool ShowPopup { get; set; }

        /// <summary>
        /// Фильтры
        /// </summary>
        public virtual List<Filter> Filters { get; set; }

        public virtual bool UseEuroCurrency { get; set; }

        /// <summary>
        /// Defaults to 1 so that UsdRate is defined before any rate is set.
        /// </summary>
        public virtual decimal EurRate { get; set; } = 1;

        public virtual decimal UsdRate
        {
            // Inverse of EurRate rounded to four places. For example, EurRate 0.9 gives 1/0.9 =
            // 1.1111. An EurRate of 0 makes the decimal division throw DivideByZeroException.
            get { return Math.Round(1 / EurRate, 4); }
        }

        public void Close()
        {
            // Going through the POCO setter triggers OnShowPopupChanged, which publishes the
            // current filters.
            ShowPopup = false;
        }

        /// <summary>
        /// Обработка закрытия попапа
        /// </summary>
        public void OnShowPopupChanged()
        {
            // Only the closing transition publishes; opening the popup raises nothing.
            if (!ShowPopup)
            {
                // ToList hands subscribers a new list of the same Filter objects, so a later swap
                // of Filters does not alter the list they received.
                FiltersChangedEvent(this, new FiltersChangedArgs(Filters.ToList(), UseEuroCurrency));
            }
        }

        /// <summary>
        /// Обновление списка фильтров
        /// </summary>
        public bool UpdateFiltersList(List<TournamentBase> tourns)
        {
            // Becomes true when a new node has no previous counterpart or a previous node has
            // vanished; it decides both the swap and the return value.
            bool newRooms = false;
            List<Filter> newFilters = new List<Filter>();
            // This is a deferred query, so each Contains in the stale pass below enumerates tourns
            // again.
            var newRoomsSrc = tourns.Select(x => x.PokerRoom).Distinct();
            foreach (var tournRoom in newRoomsSrc)
            {
                // Previous nodes are matched by Source value at each level. A match passes on its
                // IsChecked, and a node with no match starts checked.
                Filter prevRoom = Filters.FirstOrDefault(x => (SiteName)x.Source == tournRoom);
                newRooms = newRooms || prevRoom == null;
                RoomFilter newRoom = RoomFilter.Create(tournRoom, prevRoom == null || prevRoom.IsChecked);
                newFilters.Add(newRoom);
                var newDisciplines = tourns.Where(x => x.PokerRoom == tournRoom).Select(x => x.TournamentFlag).Distinct();
                foreach (var roomDisc in newDisciplines)
                {
                    // Walks the old tree from its root again at each level; a missing ancestor
                    // yields null through ?. and the node counts as new.
                    Filter prevDisc = Filters.FirstOrDefault(x => (SiteName)x.Source == tournRoom)?.ChildFilters.FirstOrDefault(x => (TournamentFlagEnum)x.Source == roomDisc);
                    newRooms = newRooms || prevDisc == null;
                    string discName = null;
                    // Only spin and heads-up disciplines get a display name. Any other discipline
                    // gets a null Name, which the sort below does not use because disciplines are
                    // ordered by enum value.
                    if (roomDisc == TournamentFlagEnum.SpinAndGo)
                    {
                        discName = tournRoom == SiteName.PokerStars ? "Sit&Go Jackpot" : "Spin&Go";
                    }
                    else if (roomDisc == TournamentFlagEnum.HeadsUp)
                    {
                        discName = "HU";
                    }
                    DisciplinesFilter newDisc = DisciplinesFilter.Create(roomDisc, discName, prevDisc == null || prevDisc.IsChecked);
                    // The rake option is kept only from a previous discipline filter; a new
                    // discipline starts without it.
                    newDisc.IncludeRake = (prevDisc as DisciplinesFilter)?.IncludeRake ?? false;
                    // Added before its kinds exist. Each later newDisc.Add reruns the discipline's
                    // UpdateState, so its final visibility reflects its children.
                    newRoom.Add(newDisc);
                    var newRoomKind = tourns.Where(x => x.PokerRoom == tournRoom && x.TournamentFlag == roomDisc).Select(x => x.StartingStackSize).Distinct();
                    foreach (var tournKind in newRoomKind)
                    {
                        // A starting stack of 300 is named Nitro on Winamax_Fr and Flash
                        // elsewhere, and every other size is Standard. After the name sort, Flash
                        // or Nitro therefore comes before Standard.
                        string kindName = tournKind == 300 ? (tournRoom == SiteName.Winamax_Fr ? "Nitro" : "Flash") : "Standard";
                        Filter prevKind = Filters.FirstOrDefault(x => (SiteName)x.Source == tournRoom)?.ChildFilters.FirstOrDefault(x => (TournamentFlagEnum)x.Source == roomDisc)?.ChildFilters.FirstOrDefault(x => (decimal)x.Source == tournKind);
                        newRooms = newRooms || prevKind == null;
                        KindFilter newKind = KindFilter.Create(tournKind, kindName, prevKind == null || prevKind.IsChecked);
                        newDisc.Add(newKind);
                        var newRoomBI = tourns.Where(x => x.PokerRoom == tournRoom && x.TournamentFlag == roomDisc && x.StartingStackSize == tournKind).Select(x => x.Buyin).Distinct();
                        foreach (var tournBi in newRoomBI)
                        {
                            // Buy-ins are matched with Buyin.Equals, the same default equality
                            // that the Distinct above relies on.
                            Filter prevBI = Filters.FirstOrDefault(x => (SiteName)x.Source == tournRoom)?.ChildFilters.FirstOrDefault(x => (TournamentFlagEnum)x.Source == roomDisc)?.ChildFilters.FirstOrDefault(x => (decimal)x.Source == tournKind)?.ChildFilters.FirstOrDefault(x => ((Buyin)x.Source).Equals(tournBi));
                            newRooms = newRooms || prevBI == null;
                            BuyinFilter newBuyin = BuyinFilter.Create(tournBi, prevBI == null || prevBI.IsChecked);
                            newKind.Add(newBuyin);
                        }

                        // сортировка выриантов БИ для данного старт. размера
                        newKind.ChildFilters =
                            new System.Collections.ObjectModel.ObservableCollection<Filter>(
                            newKind.ChildFilters.OrderBy(x => ((Buyin)x.Source).TotalBuyin()).ThenBy(x => ((Buyin)x.Source).Currency)
                            .ToList());
                    }

                    // сортировка старт. размеров для данной дисциплины для данного рума
                    newDisc.ChildFilters =
                        new System.Collections.ObjectModel.ObservableCollection<Filter>(
                        newDisc.ChildFilters.OrderBy(x => x.Name)
                        .ToList()
                        );
                }
                // Сортировка дисциплин для данного рума
                newRoom.ChildFilters =
                    new System.Collections.ObjectModel.ObservableCollection<Filter>(
                    newRoom.ChildFilters.OrderBy(x => (TournamentFlagEnum)x.Source)
                    .ToList()
                    );
            }

            // Сортировка группы фильтров по румам
            newFilters = newFilters.OrderBy(x => (SiteName)x.Source).ToList();

            // обработка устаревших фильтров
            foreach (Filter prevRoom in Filters)
            {
                // проверка устревших румов
                SiteName room = (SiteName)prevRoom.Source;
                // The forward pass only detects additions. This pass flags removals, because a
                // dropped room, discipline, kind or buy-in would otherwise leave newRooms false
                // and the outdated tree in place.
                if (!newRoomsSrc.Contains(room))
                {
                    newRooms = true;
                    continue;
                }
                List<TournamentFlagEnum> discInRoom = tourns
                    .Where(x => x.PokerRoom == room)
                    .Select(x => x.TournamentFlag)
                    .Distinct()
                    .ToList();
                // проверка устревших дисциплин
                foreach (Filter prevDisc in prevRoom.ChildFilters.ToList())
                {
                    TournamentFlagEnum disc = (TournamentFlagEnum)prevDisc.Source;
                    if (!discInRoom.Contains(disc))
                    {
                        newRooms = true;
                        continue;
                    }
                    List<decimal> kindOfTournInDisc = tourns
                        .Where(x => x.PokerRoom == room && x.TournamentFlag == disc)
                        .Select(x => x.StartingStackSize)
                        .Distinct()
                        .ToList();
                    // проверка устревших вариантов старт. размера
                    foreach (Filter prevKind in prevDisc.ChildFilters.ToList())
                    {
                        decimal kind = (decimal)prevKind.Source;
                        if (!kindOfTournInDisc.Contains(kind))
                        {
                            newRooms = true;
                            continue;
                        }

                        List<Buyin> buyinInKind =
                            tourns
                            .Where(x => x.PokerRoom == room && x.TournamentFlag == disc && x.StartingStackSize == kind)
                            .Select(x => x.Buyin)
                            .Distinct()
                            .ToList();
                        // проверка устревших БИ старт. размеров
                        foreach (Filter prevBuyin in prevKind.ChildFilters.ToList())
                        {
                            Buyin bi = (Buyin)prevBuyin.Source;
                            if (!buyinInKind.Contains(bi))
                            {
                                newRooms = true;
                                continue;
                            }
                        }
                    }
                }
            }

            // When nothing changed, the existing Filter objects keep their current state and stay
            // bound. The return value tells the caller whether a rebuild happened.
            if (newRooms)
                Filters = newFilters.ToList();

            return newRooms;
        }
    }

    /// <summary>
    /// базовый класс, который используеться для построения иерархии фильтров
    /// </summary>
    public abstract class Filter
    {
        /// <summary>
        /// наименование фильтра
        /// </summary>
        public virtual string Name { get; set; }
        /// <summary>
        /// состояние фильтра(включен/выключен)
        /// </summary>
        [BindableProperty(OnPropertyChangedMethodName = nameof(UpdateState))]
        public virtual bool IsChecked { get; set; }
        /// <summary>
        /// видимость фильтра
        /// </summary>
        public virtual bool IsVisible { get; set; }
        /// <summary>
        /// источник данных для фитльра
        /// </summary>
        public object Source { get; protected set; }
        /// <summary>
        /// тип источника
        /// </summary>
        public Type Type { get; protected set; }
        /// <summary>
        /// список дочерних фильтров
        /// </summary>
        public virtual System.Collections.ObjectModel.ObservableCollection<Filter> ChildFilters { get; set; }
        /// <summary>
        /// родительский фильтр
        /// </summary>
        public virtual Filter Parent { get; set; }

        protected Filter()
        {

        }

        /// <summary>
        /// Add and Remove link or unlink a child and then rerun UpdateState.
        /// </summary>
        public abstract void Add(Filter filter);
        public abstract void Remove(Filter filter);
        /// <summary>
        /// Recomputes this node's visibility and then that of every child. It also runs from the
        /// POCO setter whenever IsChecked changes, so toggling a node re-evaluates its whole
        /// subtree.
        /// </summary>
        public abstract void UpdateState();
    }

    /// <summary>
    /// фильтр покер румов
    /// </summary>
    public class RoomFilter : Filter
    {
        public static RoomFilter Create(SiteName pokerRoom, bool isChecked = true)
        {
            // Created through ViewModelSource so that IsChecked changes reach UpdateState.
            return ViewModelSource.Create(() => new RoomFilter(pokerRoom, isChecked));
        }

        protected RoomFilter(SiteName pokerRoom, bool isChecked)
            : base()
        {
            // Assigned before IsChecked, because a change to IsChecked runs UpdateState, which
            // reads ChildFilters.
            ChildFilters = new System.Collections.ObjectModel.ObservableCollection<Filter>();
            Source = pokerRoom;
            Type = pokerRoom.GetType();
            Name = pokerRoom.ToString();
            IsChecked = isChecked;
            // A null Parent marks the root level of the tree.
            Parent = null;
        }

        public override void Add(Filter filter)
        {
            // Children are keyed by discipline, and a second child with the same discipline is
            // ignored. The cast requires every child to carry a TournamentFlagEnum source.
            if (ChildFilters.Any(x => (TournamentFlagEnum)x.Source == (TournamentFlagEnum)filter.Source))
                return;
            filter.Parent = this;
            ChildFilters.Add(filter);
            this.UpdateState();
        }

        public override void Remove(Filter filter)
        {
            ChildFilters.Remove(filter);
            this.UpdateState();
        }

        public override void UpdateState()
        {
            // A room is visible only while it has at least one discipline.
            IsVisible = ChildFilters.Count() > 0;
            // ForEach here comes from MoreLinq. Children recompute after this room, so they read
            // its new IsVisible.
            ChildFilters.ForEach(x => x.UpdateState());
        }
    }
    /// <summary>
    /// фильтр дисциплин
    /// </summary>
    public class DisciplinesFilter : Filter
    {
        protected DisciplinesFilter(TournamentFlagEnum discipline, string name, bool isChecked)
            : base()
        {
            // The collection exists before IsChecked is set, so an UpdateState triggered by that
            // assignment finds it.
            ChildFilters = new System.Collections.ObjectModel.ObservableCollection<Filter>();
            Source = discipline;
            Type = discipline.GetType();
            Name = name;
            IsChecked = isChecked;
        }

        public static DisciplinesFilter Create(TournamentFlagEnum discipline, string name, bool isChecked = true)
        {
            return ViewModelSource.Create(() => new DisciplinesFilter(discipline, name, isChecked));
        }

        /// <summary>
        /// UpdateFiltersList carries this value across rebuilds.
        /// </summary>
        public virtual bool IncludeRake { get; set; }

        /// <summary>
        /// Recomputed in UpdateState and whenever a child raises PropertyChanged.
        /// </summary>
        public virtual bool IsIncludeRakeVisible { get; set; }

        public override void Add(Filter filter)
        {
            // Duplicates are found by comparing the ToString of each Source, so any child type
            // works. A repeat is dropped before any subscription is made.
            if (ChildFilters.Any(x => x.Source.ToString().Equals(filter.Source.ToString())))
                return;
            // The child's Parent is set and its PropertyChanged is hooked before insertion; Remove
            // unhooks the same handler.
            filter.Parent = this;
            ((System.ComponentModel.INotifyPropertyChanged)(object)filter).PropertyChanged += ChildFilter_PropertyChanged;
            ChildFilters.Add(filter);
            this.UpdateState();
        }

        public override void Remove(Filter filter)
        {
            ((System.ComponentModel.INotifyPropertyChanged)(object)filter).PropertyChanged -= ChildFilter_PropertyChanged;
            ChildFilters.Remove(filter);
            this.UpdateState();
        }

        private void ChildFilter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // True only for a visible PokerStars SpinAndGo discipline that has some kind holding a
            // checked buy-in with a total of 100 or 50; it then equals the discipline's IsChecked,
            // and otherwise it is false. The Parent null check short-circuits before the cast.
            // Example: PokerStars Spin&Go with a checked 50 buy-in and the discipline checked
            // gives true.
            this.IsIncludeRakeVisible =
                    Parent != null &&
                    (SiteName)(Parent?.Source) == SiteName.PokerStars &&
                    (TournamentFlagEnum)Source == TournamentFlagEnum.SpinAndGo &&
                    ChildFilters.Any(k =>
                        k.ChildFilters.Any(x =>
                            (((Buyin)x.Source).TotalBuyin() == 100 ||
                             ((Buyin)x.Source).TotalBuyin() == 50) &&
                            x.IsChecked
                            )
                        ) &&
                    IsVisible
                    ? IsChecked : false;
        }

        public override void UpdateState()
        {
            // Visible when the discipline has kinds or has sibling disciplines, and its room is
            // visible and checked. With no Parent, both room conditions default to true and the
            // lifted comparison null > 1 is false. Example: the only discipline of a room, with no
            // kinds, is hidden.
            this.IsVisible =
                (
                    ChildFilters.Count > 0 ||
                    Parent?.ChildFilters.Count() > 1
                ) &&
                (Parent?.IsVisible ?? true) && (Parent?.IsChecked ?? true);

            // Same rule as in ChildFilter_PropertyChanged, computed after IsVisible because it
            // depends on it.
            this.IsIncludeRakeVisible =
                Parent != null &&
                (SiteName)(Parent?.Source) == SiteName.PokerStars &&
                (TournamentFlagEnum)Source == TournamentFlagEnum.SpinAndGo &&
                ChildFilters.Any(k =>
                    k.ChildFilters.Any(x =>
                        (((Buyin)x.Source).TotalBuyin() == 100 ||
                         ((Buyin)x.Source).TotalBuyin() == 50) &&
                        x.IsChecked
                        )
                    ) &&
                IsVisible
                ? IsChecked : false;
            // Descendants update last, so they read this discipline's new state.
            ChildFilters.ForEach(x => x.UpdateState());
        }
    }
}
