/*
 * Keeps one shared, lock-guarded list of ProfileItem wrappers for location profiles and technology
 * profiles (WAN, WLAN, WWAN, GPS). The list is filled from LocationProfileController and
 * TechnologyProfileController and kept in step with their change, delete, connect and activate
 * events and with device-state events. Start runs Initialize, which starts both controllers,
 * reloads every item, loads and repairs the saved technology order, and derives connected and
 * active state; only then does it hook the event handlers, and Stop unhooks them. Commands such as
 * Activate, Connect and Lock check that the item is still listed and then forward to the matching
 * controller, setting the item's transitional state when the controller accepts. Every change to
 * _items happens under the write lock of one ReaderWriterLockSlim, and readers hand back new lists
 * built under the read lock.
 */
#define TRACE

#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using PelsaTor.Common;
using PelsaTor.Presentation;

using SMWanMgrDataPresentation = PelsaTor.Presentation;
using SMWanMgrDataBaseCommon = PelsaTor.DataAccessLayer;
using SMSettingsManager = PelsaTor.Business.Controllers.SettingsController;

#endregion

namespace PelsaTor.Business.Controllers
{
  /// <summary>
  /// Provides unified list of profile items that contains information about profiles
  /// of different types (groups): location, wan, wwan, wlan, etc.
  /// </summary>
  public sealed class ProfileManager : Manager, IEnumerable<ProfileItem>
  {
    /// <summary>
    /// Static, so it guards both the singleton creation and _items. Recursion is allowed because
    /// methods that hold the read lock call the indexer or ActiveLocationProfile, which take it
    /// again. Under this policy a thread that holds the read lock still cannot enter the write
    /// lock: ReaderWriterLockSlim throws LockRecursionException. Code that clears or adds to _items
    /// must therefore never run while the same thread holds a read lock.
    /// </summary>
    private static readonly ReaderWriterLockSlim _managerLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

    #region Singleton & Constructor

    /// <summary>
    /// Created on first access to Instance and never replaced; Start and the other members act on
    /// this one object.
    /// </summary>
    private static ProfileManager _instance;

    /// <summary>
    /// Only creates the empty list; nothing is loaded and no events are hooked until Start runs
    /// Initialize.
    /// </summary>
    private ProfileManager()
    {
      _items = new List<ProfileItem>();
    }

    /// <summary>
    /// Singleton class instance
    /// </summary>
    internal static ProfileManager Instance
    {
      get
      {
        // Double-checked creation: the unlocked test skips the lock once the instance exists, and
        // the second test inside the write lock stops two racing threads from each building an
        // instance.
        if (_instance == null)
          {
          _managerLock.EnterWriteLock();
          try
            {
            if (_instance == null)
              {
              _instance = new ProfileManager();
              }
            }
          finally
            {
            _managerLock.ExitWriteLock();
            }
          }
        return _instance;
      }
    }

    /// <summary>
    /// True from construction until Start finishes its first run, and true again after Stop.
    /// </summary>
    internal bool IsProfileManagerStoped
    { get { return _isStoped; } }

    #endregion //Singleton & Constructor

    #region Events

    /// <summary>
    /// Notifies listeners about profiles of new type/group was created/received
    /// </summary>
    public event ProfileItemEventHandler ProfileAdded
    {
      add { _profileAdded += value; }
      remove { _profileAdded -= value; }
    }

    /// <summary>
    /// Notifies listeners about profiles of type/group was deleted
    /// </summary>
    public event ProfileItemEventHandler ProfileRemoved
    {
      add { _profileRemoved += value; }
      remove { _profileRemoved -= value; }
    }

    /// <summary>
    /// Notifies listeners about profiles properies were changed
    /// </summary>
    public event ProfileItemEventHandler ProfilePropertiesChanged
    {
      add { _profilePropertiesChanged += value; }
      remove { _profilePropertiesChanged -= value; }
    }

    /// <summary>
    /// Notifies listeners about change of location profile state
    /// </summary>
    public event ProfileStateCommandEventHandler LocationProfileStateChanged
    {
      add { _locationProfileChanged += value; }
      remove { _locationProfileChanged -= value; }
    }

    /// <summary>
    /// Notifies listeners about change of technology profile state
    /// </summary>
    public event ProfileStateCommandEventHandler TechnologyProfileStateChanged
    {
      add { _technologyProfileStateChanged += value; }
      remove { _technologyProfileStateChanged -= value; }
    }

    /// <summary>
    /// Notifies listeners about technology profiles order was changed
    /// </summary>
    public event TechnologyProfileOrderChangedEventHandler TechnologyProfileOrderChanged
    {
      add { _technologyProfileOrderChanged += value; }
      remove { _technologyProfileOrderChanged -= value; }
    }

    /// <summary>
    /// The handler returns a bool, which ChangeProfileItemState reads when a WAN profile without a
    /// remembered password is asked to connect.
    /// </summary>
    public event ProfileManagerWANConnectPromptEventHandler WANConnectPromptEvent
    {
      add { _wanConnectPromptEvent += value; }
      remove { _wanConnectPromptEvent -= value; }
    }

    /// <summary>
    /// Raised with resource-key strings, not display text, by CheckEthernetPriorityRule and
    /// CheckDeviceIdleState when a connect attempt is refused.
    /// </summary>
    public event GenericEventHandler<string> ShowMessage
    {
      add { _showMessage += value; }
      remove { _showMessage -= value; }
    }

    /// <summary>
    /// Re-raised with the controller's arguments only after InvalidateProfiles has rebuilt _items,
    /// so listeners see the new WWAN items.
    /// </summary>
    public event EventHandler<GenericEventArgs<WwanTechnologyProfile[]>> WwanProfileCreatedBySMManager
    {
      add { _wwanProfileCreatedBySMManager += value; }
      remove { _wwanProfileCreatedBySMManager -= value; }
    }

    public event Action MultiplyDefaultProfilesCreatedBySMManager
    {
      add { _multiplyDefaultProfilesCreatedBySMManager += value; }
      remove { _multiplyDefaultProfilesCreatedBySMManager -= value; }
    }

    /// <summary>
    /// Is called whenever profiles are invalidated.
    /// </summary>
    public event EventHandler ProfilesInvalidated
    {
      // Raised at the end of InvalidateProfiles, after _items has been cleared and reloaded from
      // both controllers.
      add { _profilesInvalidated += value; }
      remove { _profilesInvalidated -= value; }
    }

    #endregion // Events

    #region Event Dispatchers

    /// <summary>
    /// Backing delegates for the events above. Location and technology state changes reach their
    /// handlers through BeginInvoke; every other delegate here is called directly on the thread
    /// that raised the source event.
    /// </summary>
    private ProfileItemEventHandler _profileAdded;
    private ProfileItemEventHandler _profileRemoved;
    private ProfileItemEventHandler _profilePropertiesChanged;
    private ProfileStateCommandEventHandler _locationProfileChanged;
    private ProfileStateCommandEventHandler _technologyProfileStateChanged;
    private TechnologyProfileOrderChangedEventHandler _technologyProfileOrderChanged;
    private ProfileManagerWANConnectPromptEventHandler _wanConnectPromptEvent;
    private GenericEventHandler<string> _showMessage;
    private EventHandler<GenericEventArgs<WwanTechnologyProfile[]>> _wwanProfileCreatedBySMManager;
    private Action _multiplyDefaultProfilesCreatedBySMManager;
    private EventHandler _profilesInvalidated;

    #endregion // Event Dispatchers

    #region Fields

    /// <summary>
    /// Holds one wrapper per loaded profile, location and technology alike. It is created once and
    /// never reassigned; it is only cleared, added to or removed from, and always under the write
    /// lock.
    /// </summary>
    private readonly List<ProfileItem> _items;
    /// <summary>
    /// Holds no duplicates, because SetActiveTechnologyProfileID adds an ID only when it is not
    /// already present. It is filled at start from the controller's ActiveProfiles and then by
    /// TechnologyConnected and TechnologyDisconnected events.
    /// </summary>
    private readonly List<string> _activeTechnologyProfilesId = new List<string>();

    /// <summary>
    /// Represents current state of ProfileManager (is it stoped or not)
    /// </summary>
    private bool _isStoped = true;
    /// <summary>
    /// Null until a location is found active. DefineActiveLocation and Instance_LocationActivated
    /// set it; Instance_LocationDeActivated and ClearActiveLocationAndTechnologyLists reset it to
    /// null.
    /// </summary>
    private string _activeLocationProfileID;
    /// <summary>
    /// Profile IDs in the order last sent to TechnologyProfileController. It stays null until
    /// Initialize assigns the controller's list, so TechnologyProfileOrder returns an empty array
    /// before the first Start.
    /// </summary>
    private List<string> _order;

    #endregion // Fields

    #region Properties

    /// <summary>
    /// Returns currently active location profile currently active in Location Manager 
    /// or NULL if location profile was not activated (was first launch)
    /// </summary>
    public LocationProfile ActiveLocationProfile
    {
      get
        {
        // Resolves the stored ID through the case-insensitive indexer and casts the Profile with
        // as, so an item whose profile is not a LocationProfile yields null.
        return string.IsNullOrEmpty(_activeLocationProfileID)
           ? null
           : this[_activeLocationProfileID].Profile as LocationProfile;
        }
    }

    /// <summary>
    /// Returns ID of active location profile currently active in Location Manager 
    /// or NULL if location profile was not activated (was first launch)
    /// </summary>
    public string ActiveLocationProfileId
    {
      get { return _activeLocationProfileID; }
    }

    /// <summary>
    /// Returns list of IDs of currently active technology profiles from different groups (wwan, wlan, etc.)
    /// </summary>
    public string[] ActiveTechnologyProfileListId
    {
      // Returns a copy, so callers cannot change the set that drives the duplicate-notification
      // checks.
      get { return _activeTechnologyProfilesId.ToArray(); }
    }

    /// <summary>
    /// Returns list of ProfileItem from all groups with all states 
    /// </summary>
    public List<ProfileItem> AllProfileItems
    {
      get
        {
        // The copy is built under the read lock, so callers can iterate the returned list without
        // holding the lock while other threads change _items.
        _managerLock.EnterReadLock();
        try
          {
          var list = new List<ProfileItem>(_items.Count);
          foreach (ProfileItem pi in _items)
            {
            list.Add(pi);
            }

          return list;
          }
        finally
          {
          _managerLock.ExitReadLock();
          }
        }
    }

    /// <summary>
    /// Returns list of unique Profile Item IDs
    /// </summary>
    public List<string> AllProfileItemsID
    {
      get
        {
        _managerLock.EnterReadLock();
        try
          {
          var list = new List<string>(_items.Count);
          foreach (ProfileItem pi in _items)
            {
            list.Add(pi.ID);
            }

          return list;
          }
        finally
          {
          _managerLock.ExitReadLock();
          }
        }
    }

    /// <summary>
    /// Returns list of unique Technology Profile Item IDs
    /// </summary>
    public List<string> AllTechnologyProfileItemsID
    {
      get
        {
        _managerLock.EnterReadLock();
        try
          {
          var list = new List<string>(_items.Count);
          foreach (ProfileItem pi in _items)
            {
            // Every group other than Location counts as technology here, so GPS items are
            // included.
            if (pi.Group != ProfileGroup.Location)
              list.Add(pi.ID);
            }

          return list;
          }
        finally
          {
          _managerLock.ExitReadLock();
          }
        }
    }

    /// <summary>
    /// Returns list of Technology ProfileItem from all groups with all states
    /// </summary>
    public List<ProfileItem> AllTechnologyProfileItems
    {
      get
        {
        _managerLock.EnterReadLock();
        try
          {
          var list = new List<ProfileItem>(_items.Count);
          foreach (ProfileItem pi in _items)
            {
            if (pi.Group != ProfileGroup.Location)
              list.Add(pi);
            }

          return list;
          }
        finally
          {
          _managerLock.ExitReadLock();
          }
        }
    }

    /// <summary>
    /// Returns list of Location ProfileItem from all groups with all states
    /// </summary>
    public List<ProfileItem> AllLocationProfileItems
    {
      get
        {
        _managerLock.EnterReadLock();
        try
          {
          var list = new List<ProfileItem>(_items.Count);
          foreach (ProfileItem pi in _items)
            {
            if (pi.Group == ProfileGroup.Location)
              {
              list.Add(pi);
              }
            }

          return list;
          }
        finally
          {
          _managerLock.ExitReadLock();
          }
        }
    }

    /// <summary>
    /// Returns list of Location ProfileItem IDs
    /// </summary>
    public List<string> AllLocationProfileItemsID
    {
      get
        {
        _managerLock.EnterReadLock();
        try
          {
          var list = new List<string>(_items.Count);
          foreach (ProfileItem pi in _items)
            {
            if (pi.Group == ProfileGroup.Location)
              {
              list.Add(pi.ID);
              }
            }

          return list;
          }
        finally
          {
          _managerLock.ExitReadLock();
          }
        }
    }

    /// <summary>
    /// Returns TechnologyProfile for provided id.
    /// </summary>
    /// <param name="technologyProfileID">Search will be performed for profile with this ID</param>
    public PelsaTor.Presentation.TechnologyProfile GetTechnologyProfile(string technologyProfileID)
    {
      // Goes to the controller directly, so it can return a profile that has no item in _items,
      // for example a GPS profile skipped at load.
      return TechnologyProfileController.Instance.GetProfile(technologyProfileID);
    }

    /// <summary>
    /// Returns LocationProfile for provided id.
    /// </summary>
    /// <param name="locationProfileID">Search will be performed for profile with this ID</param>
    public PelsaTor.Presentation.LocationProfile GetLocationProfile(string locationProfileID)
    {
      return LocationProfileController.Instance.GetProfile(locationProfileID);
    }

    /// <summary>
    /// Returns active TechnologyProfile for provided profileGroup.
    /// </summary>
    /// <param name="profileGroup">Search will be performed for profile in this groupt</param>
    public TechnologyProfile GetActiveTechnologyProfileByGroup(ProfileGroup profileGroup)
    {
      // Returns the profile of the first active ID, in the order IDs became active, whose item
      // belongs to the group. IDs whose item is no longer in _items are skipped, and a Location
      // group logs and returns null.
      TechnologyProfile profile = null;
      if (profileGroup == ProfileGroup.Location)
        {
        SMTraceUtility.Info(LogMessageCategories.Error, "Expecting Technology Profile Group");
        return profile;
        }

      foreach (string id in _activeTechnologyProfilesId)
        {
        if (this[id] != null)
          {
          if (this[id].Group == profileGroup)
            {
            profile = (TechnologyProfile)this[id].Profile;
            break;
            }
          }
        }

      return profile;
    }

    /// <summary>
    /// Returns profile item list for provided profileGroup.
    /// </summary>
    /// <param name="profileGroup">Search will be performed for profile in this group</param>
    /// <param name="FilterByActiveLocation"></param>
    /// <return> List of profile items for specific location. </return>
    public List<ProfileItem> GetProfileItemListByGroup(ProfileGroup profileGroup, bool FilterByActiveLocation)
    {
      // Dispatches by group. An unhandled group is logged and yields an empty list, so the result
      // is never null. For Location with filtering, the list holds exactly one entry, which is
      // null when no location is active.
      List<ProfileItem> profileItems = null;
      switch (profileGroup)
        {
        case ProfileGroup.Location:
            profileItems = GetProfileLocationList(FilterByActiveLocation);
          break;

        case ProfileGroup.Wan:
            profileItems = WanProfileItemList(FilterByActiveLocation);
          break;

        case ProfileGroup.Wlan:
            profileItems = WlanProfileItemList(FilterByActiveLocation);
          break;

        case ProfileGroup.Wwan:
            profileItems = WwanProfileItemList(FilterByActiveLocation);
          break;
        case ProfileGroup.Gps:
            profileItems = GpsProfileItemList(FilterByActiveLocation);
          break;

        default:
          SMTraceUtility.Trace(LogMessageCategories.Error, profileGroup.ToString() + " is not implemented.");
          break;
        }

      if (profileItems == null)
        {
        profileItems = new List<ProfileItem>();
        }

      return profileItems;
    }

    /// <summary>
    /// Works like generic Dictionary[profileID] indexator.
    /// </summary>
    /// <param name="id">Search will be performed for profile with this ID</param>
    /// <returns>
    /// Returns ProfileItem with specified ID. If no profilies were found - null.
    /// </returns>
    public ProfileItem this[string id]
    {
      get
        {
        _managerLock.EnterReadLock();
        try
          {
          // The match ignores case, so "WLAN_1" finds an item whose ID is "wlan_1", and the first
          // match wins. A null id returns null without searching.
          return (null != id)
                 ? _items.Find(pi => string.Compare(pi.ID, id, true) == 0)
                 : null;
          }
        finally
          {
          _managerLock.ExitReadLock();
          }
        }
    }

    /// <summary>
    /// List of technology (wan, wwan, wlan) profile IDs ordered by current order
    /// </summary>
    public string[] TechnologyProfileOrder
    {
      get
        {
        // Returns a copy, so callers cannot change _order without going through the setter.
        return (_order != null) ? _order.ToArray() : new string[0];
        }
      set
        {
        // Accepts only an array with exactly one entry per technology item. Each entry must equal,
        // with case, the ID of a non-location item; one unknown ID makes the setter return with no
        // change. A change is recorded when any entry differs from _order at the same position.
        // Example: _order [a,b,c] with value [a,c,b] differs at position 1, so the new order is
        // sent.
        if (value != null && value.Length == GetTechnologyProfileItemsCount())
          {
          bool technologyOrderChanged = false;
          _managerLock.EnterReadLock();
          try
            {
            int j = 0;
            for (int k = 0; k < value.Length; ++k)
              {
              bool isUnknownId = true;
              foreach (ProfileItem item in _items)
                {
                if (item.Group != ProfileGroup.Location && item.ID == value[k])
                  {
                  if (value[k] != _order[j++])
                    technologyOrderChanged = true;
                  isUnknownId = false;
                  break;
                  }
                }

              if (isUnknownId)
                {
                // Leaving from inside try still runs the finally block, so the read lock is
                // released on this early exit.
                return;
                }
              }
            }
          finally
            {
            _managerLock.ExitReadLock();
            }

          if (technologyOrderChanged)
            {
            // A separate list goes to the controller, so _order is only replaced after the
            // controller has accepted the new order, and listeners are only told then.
            var user = new List<string>();
            user.AddRange(value);

            if (SetTechnologyProfileOrder(user))
              {
              _order.Clear();
              _order.AddRange(value);
              if (_technologyProfileOrderChanged != null)
                {
                _technologyProfileOrderChanged(_order);
                }
              }
            }
          }
        }
    }

    private List<ProfileItem> WanProfileItemList(bool FilterByActiveLocation)
    {
      _managerLock.EnterReadLock();
      try
        {
        // With filtering and an active location, an item is kept only if its ID appears in that
        // location's TechnologyProfiles list. ActiveLocationProfile takes the read lock again
        // inside this one, which the recursive lock allows. The Wlan, Wwan and Gps variants below
        // apply the same rule to their own group.
        return
            (!FilterByActiveLocation || (null == ActiveLocationProfile))
                ? _items.FindAll(profileItem => profileItem.Group == ProfileGroup.Wan)
                : _items.FindAll(profileItem => profileItem.Group == ProfileGroup.Wan && ActiveLocationProfile.TechnologyProfiles.IndexOf(profileItem.ID) > -1);
        }
      finally
        {
        _managerLock.ExitReadLock();
        }
    }

    private List<ProfileItem> WlanProfileItemList(bool FilterByActiveLocation)
    {
      _managerLock.EnterReadLock();
      try
        {
        return
            (!FilterByActiveLocation || (null == ActiveLocationProfile))
                ? _items.FindAll(profileItem => profileItem.Group == ProfileGroup.Wlan)
                : _items.FindAll(profileItem => profileItem.Group == ProfileGroup.Wlan && ActiveLocationProfile.TechnologyProfiles.IndexOf(profileItem.ID) > -1);
        }
      finally
        {
        _managerLock.ExitReadLock();
        }
    }

    private List<ProfileItem> WwanProfileItemList(bool FilterByActiveLocation)
    {
      _managerLock.EnterReadLock();
      try
        {
        return
            (!FilterByActiveLocation || (null == ActiveLocationProfile))
                ? _items.FindAll(profileItem => profileItem.Group == ProfileGroup.Wwan)
                : _items.FindAll(profileItem => profileItem.Group == ProfileGroup.Wwan && ActiveLocationProfile.TechnologyProfiles.IndexOf(profileItem.ID) > -1);
        }
      finally
        {
        _managerLock.ExitReadLock();
        }
    }

    private List<ProfileItem> GpsProfileItemList(bool FilterByActiveLocation)
    {
      _managerLock.EnterReadLock();
      try
        {
        return
            (!FilterByActiveLocation || (null == ActiveLocationProfile))
                ? _items.FindAll(profileItem => profileItem.Group == ProfileGroup.Gps)
                : _items.FindAll(profileItem => profileItem.Group == ProfileGroup.Gps && ActiveLocationProfile.TechnologyProfiles.IndexOf(profileItem.ID) > -1);
        }
      finally
        {
        _managerLock.ExitReadLock();
        }
    }

    private List<ProfileItem> GetProfileLocationList(bool FilterByActiveLocation)
    {
      List<ProfileItem> profileItems;
      if (FilterByActiveLocation)
        {
        // Returns a one-element list even when no location is active; the indexer then returns
        // null for the null ID, so the element is null.
        profileItems = new List<ProfileItem> { this[ActiveLocationProfileId] };
        }
      else
        {
        _managerLock.EnterReadLock();
        try
          {
          profileItems = _items.FindAll(profileItem => profileItem.Group == ProfileGroup.Location);
          }
        finally
          {
          _managerLock.ExitReadLock();
          }
        }
      return profileItems;
    }

    #endregion // Properties

    #region Methods

    /// <summary>
    /// Returns all profile items with group = ProfileGroup.Wwan, and preconfigured is true
    /// </summary>
    /// <param name="wwanProfiles">List of group = ProfileGroup.Wwan profiles to filter</param>
    /// <returns>List of filtered profiles</returns>
    public static List<ProfileItem> GetPreconfiguredWwanProfiles(List<ProfileItem> wwanProfiles)
    {
      // Keeps the items whose PreConfigured flag is set, without checking their group; the
      // argument must not be null.
      return wwanProfiles.FindAll(profileItem => profileItem.PreConfigured);
    }

    /// <summary>
    /// Checks profile ID to be relative to provided wwan profiles list
    /// </summary>
    /// <param name="profileID">Profile ID to check</param>
    /// <param name="wwanProfiles">Profiles to compare with</param>
    /// <returns>True if profile is preconfigured</returns>
    public static bool IsWwanProfileIdValid(string profileID, List<ProfileItem> wwanProfiles)
    {
      // The rules are: false when the ID is empty, the list is null or empty, or no item has
      // exactly this ID. It is true when the list has no preconfigured items. Otherwise it is true
      // only if a preconfigured WWAN item shares this item's APN. Example: preconfigured APNs
      // {"x"} give true for an item with APN "x" and false for one with APN "y".
      bool bRetVal = false;
      if (String.IsNullOrEmpty(profileID) || wwanProfiles == null || wwanProfiles.Count < 1)
      {
        SMTraceUtility.Info(LogMessageCategories.Debug, "Uninitialized profileID or wwanProfiles");
        return bRetVal;
      }

      ProfileItem currentItem = wwanProfiles.Find(profileItem => profileItem.ID == profileID);
      if (currentItem == null)
      {
        return bRetVal;
      }

      List<ProfileItem> preconfiguredProfiles = GetPreconfiguredWwanProfiles(wwanProfiles);
      if (preconfiguredProfiles.Count < 1)
      {
        bRetVal = true;
      }
      else
      {
        // An item whose profile is missing or is not a WwanTechnologyProfile stays false once
        // preconfigured items exist.
        if (currentItem.Profile != null && currentItem.Profile as WwanTechnologyProfile != null)
        {
          var apn = (currentItem.Profile as WwanTechnologyProfile).APN;
          bRetVal = preconfiguredProfiles.FindIndex(profileItem => (profileItem.Profile != null
           && profileItem.Profile as WwanTechnologyProfile != null
           && (profileItem.Profile as WwanTechnologyProfile).APN == apn)) > -1;
        }
      }
      return bRetVal;
    }

    /// <summary>
    /// Activate the profile
    /// </summary>
    /// <param name="targetProfileItem">Profile Item to work with</param>
    /// <returns>True if profile was activated</returns>
    public bool Activate(ProfileItem targetProfileItem)
    {
      // Activate only changes Location items; for technology groups ChangeProfileItemState logs
      // the command and returns false.
      return ChangeProfileActiveState(targetProfileItem, ProfileStateCommand.Activate);
    }

    /// <summary>
    /// The string overloads resolve the ID through the case-insensitive indexer and first write the
    /// whole item list to the trace; an unknown or null ID returns false.
    /// </summary>
    public bool Activate(string targetProfileItem)
    {
      return ChangeProfileActiveState(targetProfileItem, ProfileStateCommand.Activate);
    }

    /// <summary>
    /// Deactivate the profile
    /// </summary>
    /// <param name="targetProfileItem">Profile Item to work with</param>
    public bool DeActivate(ProfileItem targetProfileItem)
    {
      return ChangeProfileActiveState(targetProfileItem, ProfileStateCommand.DeActivate);
    }

    public bool DeActivate(string targetProfileItem)
    {
      return ChangeProfileActiveState(targetProfileItem, ProfileStateCommand.DeActivate);
    }

    /// <summary>
    /// Connect the profile
    /// </summary>
    /// <param name="targetProfileItem">Profile Item to work with</param>
    public bool Connect(ProfileItem targetProfileItem)
    {
      // Connect only acts on technology groups; for a Location item it falls into the
      // invalid-command branch and returns false.
      return ChangeProfileActiveState(targetProfileItem, ProfileStateCommand.Connect);
    }

    public bool Connect(string targetProfileItem)
    {
      return ChangeProfileActiveState(targetProfileItem, ProfileStateCommand.Connect);
    }

    /// <summary>
    /// Disconnect the profile
    /// </summary>
    /// <param name="targetProfileItem">Profile Item to work with</param>
    public bool Disconnect(ProfileItem targetProfileItem)
    {
      return ChangeProfileActiveState(targetProfileItem, ProfileStateCommand.Disconnect);
    }

    public bool Disconnect(string targetProfileItem)
    {
      return ChangeProfileActiveState(targetProfileItem, ProfileStateCommand.Disconnect);
    }

    /// <summary>
    /// Lock profile to prevent it from deleting or editing dialogs
    /// </summary>
    /// <param name="targetProfileItem">Profile Item to work with</param>
    public bool Lock(ProfileItem targetProfileItem)
    {
      return Lock(targetProfileItem, true);
    }

    /// <summary>
    /// Unlock profile
    /// </summary>
    /// <param name="targetProfileItem">Profile Item to work with</param>
    public bool Unlock(ProfileItem targetProfileItem)
    {
      return Lock(targetProfileItem, false);
    }

    /// <summary>
    /// The indexer returns null for an unknown ID, which Lock logs and answers with false.
    /// </summary>
    public bool Lock(string targetProfileItem)
    {
      return Lock(this[targetProfileItem], true);
    }

    public bool Unlock(string targetProfileItem)
    {
      return Lock(this[targetProfileItem], false);
    }

    /// <summary>
    /// Commit changes from profile item to the corresponding profile.
    /// This function doesn't check for the uniqueness of profile name.
    /// Uniqueness checking should have been done by client
    /// </summary>
    /// <param name="profileItem">Profile Item to work with</param>
    /// <returns>True if profile was saved</returns>
    public bool SaveProfile(ProfileItem profileItem)
    {
      // Dispatches on the runtime type of the wrapped profile; the cast to ParamClass throws if
      // the profile is not one.
      return SaveProfile((ParamClass)profileItem.Profile);
    }

    public bool SaveProfile(ParamClass profile)
    {
      // LocationProfile is checked first; any profile that is neither a location nor a technology
      // profile returns false without being saved.
      if (profile is LocationProfile)
        {
        return LocationProfileController.Instance.SetProfile((LocationProfile)profile);
        }
      if (profile is TechnologyProfile)
        {
        SMTraceUtility.Info(LogMessageCategories.Debug, "ProfileManager;SaveProfile TechnologyProfile; ProfileID=" + ((TechnologyProfile)profile).ID);
        return TechnologyProfileController.Instance.SetProfile((TechnologyProfile)profile);
        }

      SMTraceUtility.Info(LogMessageCategories.Debug, "ProfileManager;SaveProfile TechnologyProfile; False");
      return false;
    }

    /// <summary>
    /// Commit changes from profile parameter to the corresponding profile and executes payload
    /// after profile was changed in runtime database.
    /// </summary>
    /// <returns>True if profile was saved</returns>
    public bool ChangeProfile(ParamClass profile)
    {
      // Unlike SaveProfile, this goes to the controllers' ChangeProfile, and anything of another
      // type returns false.
      if (profile is LocationProfile)
        {
        return LocationProfileController.Instance.ChangeProfile((LocationProfile)profile);
        }
      if (profile is TechnologyProfile)
        {
        return TechnologyProfileController.Instance.ChangeProfile((TechnologyProfile)profile);
        }

      return false;
    }

    /// <summary>
    /// Deletes profile. If profile was deleted successfully, then ProfileRemoved event will
    /// raised and profileItem will be not visible in _items list
    /// </summary>
    /// <param name="profileItem">Profile Item to work with</param>
    public bool RemoveProfile(ProfileItem profileItem)
    {
      SMTraceUtility.Info(LogMessageCategories.Debug, "ProfileManager;DeleteProfile; ProfileID=" + profileItem.ID);
      // The item is not removed here: it leaves _items when the controller raises ProfileDeleted
      // and Instance_ProfileDeleted handles it.
      if (profileItem.Group == ProfileGroup.Location)
        {
        return LocationProfileController.Instance.DeleteProfile(profileItem.ID);
        }

      // A technology profile is first taken out of every location that lists it, and each of those
      // locations is saved. The delete is sent only if every one of those saves succeeded.
      // Example: with two referencing locations where the second save fails, the first location
      // stays saved without the ID, the profile is kept, and the result is false.
      bool bRet = true;
      if (profileItem.Group != ProfileGroup.Location)
        {
        _managerLock.EnterReadLock();
        try
          {
          foreach (var location in _items)
            {
            if (location.Group == ProfileGroup.Location)
              {
              var loc = (LocationProfile)location.Profile;
              if (loc.TechnologyProfiles != null && loc.TechnologyProfiles.Contains(profileItem.ID))
                {
                // Changes the LocationProfile held by the item in place before saving it, so the
                // item shows the removal even if the save fails.
                loc.TechnologyProfiles.Remove(profileItem.ID);
                bRet &= SaveProfile(location);
                }
              }
            }
          }
        finally
          {
          _managerLock.ExitReadLock();
          }
        }
      if (bRet)
        {
        bRet &= TechnologyProfileController.Instance.DeleteProfile(profileItem.ID);
        }

      return bRet;
    }

    public override void Stop()
    {
      // Runs only when started, so repeated calls do nothing. Handlers are unhooked before the
      // controllers stop; _items and the active state are left as they were.
      if (!_isStoped)
        {
        UnscribeForEvents();
        Close();
        _isStoped = true;
        }
    }

    public override void Start()
    {
      // Works on _instance, the object returned by Instance. The load completes before any handler
      // is hooked, so the starting state comes from Initialize polling the controllers.
      if (_isStoped)
        {
      _instance.Initialize();
        _instance.SubscribeForEvents();
        _isStoped = false;
        }
    }

    #endregion // Methods

    #region IEnumerable<ProfileItem> Members

    IEnumerator<ProfileItem> IEnumerable<ProfileItem>.GetEnumerator()
    {
      // Walks the live _items list by index, re-reading Count on each step, instead of taking a
      // copy under the lock as the list properties do.
      for (int i = 0; i < _items.Count; i++)
        yield return _items[i];
    }

    /// <summary>
    /// See description in base class.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
      // The non-generic enumerator delegates to the generic one, so both produce the same
      // sequence.
      return ((IEnumerable<ProfileItem>)this).GetEnumerator();
    }

    #endregion

    #region Private Methods

    private void SetActiveLocationProfileID(string id)
    {
      _activeLocationProfileID = id;
    }

    /// <summary>
    /// Returns true only when the ID was newly added; the handlers use this so a repeated connect
    /// event for the same ID notifies no one.
    /// </summary>
    private bool SetActiveTechnologyProfileID(string profileId)
    {
      bool result = false;

      if (!_activeTechnologyProfilesId.Contains(profileId))
        {
        _activeTechnologyProfilesId.Add(profileId);
        result = true;
        }

      return result;
    }

    /// <summary>
    /// Returns true only when the ID was present and removed, so a disconnect event for a profile
    /// that was not active notifies no one.
    /// </summary>
    private bool UnsetActiveTechnologyProfileID(string profileId)
    {
      bool result = false;

      if (_activeTechnologyProfilesId.Contains(profileId))
        {
        _activeTechnologyProfilesId.Remove(profileId);
        result = true;
        }

      return result;
    }

    /// <summary>
    /// Resets both active markers before a full reload, so state from before a Stop and Start is
    /// not carried over.
    /// </summary>
    private void ClearActiveLocationAndTechnologyLists()
    {
      _activeLocationProfileID = null;
      _activeTechnologyProfilesId.Clear();
    }

    private void Instance_TechnologyDisconnected(ProfileStateCommandEventArgs e)
    {
      if (UnsetActiveTechnologyProfileID(e.ProfileId))
        {
        OnTechnologyProfileStateChanged(e);
        }
    }

    private void Instance_TechnologyConnected(ProfileStateCommandEventArgs e)
    {
      if (SetActiveTechnologyProfileID(e.ProfileId))
        {
        OnTechnologyProfileStateChanged(e);
        }
    }

    /// <summary>
    /// Each subscriber runs asynchronously through its own BeginInvoke, so handlers may run
    /// concurrently and after later events. Nothing here waits for them or sees their exceptions.
    /// </summary>
    private void OnTechnologyProfileStateChanged(ProfileStateCommandEventArgs e)
    {
      if (_technologyProfileStateChanged != null)
        {
        Delegate[] delegates = _technologyProfileStateChanged.GetInvocationList();
        foreach (ProfileStateCommandEventHandler handler in delegates)
          {
          handler.BeginInvoke(e, null, null);
          }
        }
    }

    /// <summary>
    /// Event from TechnologyProfileController that is raised when profile of 
    /// location transport became deactivated
    /// </summary>
    /// <param name="e">Event arguments, that contains profileId</param>
    private void Instance_LocationDeActivated(ProfileStateCommandEventArgs e)
    {
      // Only the first Location item found is set to None before the loop stops, whatever ID the
      // event carries. The active location ID is cleared in that same step, and listeners are
      // notified even when no location item exists.
      _managerLock.EnterReadLock();
      try
        {
        foreach (ProfileItem pi in _items)
          {
          if (pi.Group == ProfileGroup.Location)
            {
            pi.InvokeStateChanged(ProfileState.None);
            SetActiveLocationProfileID(null);
            break;
            }
          }

        OnLocationProfileChanged(e);
        }
      finally
        {
        _managerLock.ExitReadLock();
        }
    }

    /// <summary>
    /// Event from TechnologyProfileController that is raised when profile of 
    /// location transport became activated
    /// </summary>
    /// <param name="e">Event arguments, that contains profileId</param>
    private void Instance_LocationActivated(ProfileStateCommandEventArgs e)
    {
      _managerLock.EnterReadLock();
      try
        {
        // This check sits inside try, so the return still releases the read lock.
        if (e == null)
          {
          TraceError("Invalid message was received while trying to show Location Activate");
          return;
          }
        // When the ID has no item, the loop below sets every location to None because none equals
        // null, and the active location ID keeps its previous value.
        ProfileItem location = this[e.ProfileId];
        if (location == null)
          TraceError("Invalid message was received while trying to Activate Location. (maybe Global Location activated).");
        foreach (ProfileItem pi in _items)
          {
          if (pi.Group == ProfileGroup.Location)
            {
            if (pi.Equals(location))
              {
              pi.InvokeStateChanged(ProfileState.Active);
              SetActiveLocationProfileID(e.ProfileId);
              }
            else
              {
              pi.InvokeStateChanged(ProfileState.None);
              }
            }
          }

        // Listeners are notified even when the ID was not found.
        OnLocationProfileChanged(e);
        }
      finally
        {
        _managerLock.ExitReadLock();
        }
    }

    private void OnLocationProfileChanged(ProfileStateCommandEventArgs e)
    {
      if (_locationProfileChanged != null)
        {
        Delegate[] delegates = _locationProfileChanged.GetInvocationList();
        foreach (ProfileStateCommandEventHandler handler in delegates)
          {
          handler.BeginInvoke(e, null, null);
          }
        }
    }

    /// <summary>
    /// The controller's prompt leads straight to a Connect command, but only for an item that
    /// exists and is in the WAN group.
    /// </summary>
    private void Instance_WANConnectPromptEvent(object sender, GenericEventArgs<WANConnectPrompt> e)
    {
      if (e != null && e.Message != null)
        {
        ProfileItem item = this[e.Message.TechnologyID];
        if (item != null && item.Group == ProfileGroup.Wan)
          ChangeProfileActiveState(item, ProfileStateCommand.Connect);
        }
    }

    private void Instance_DeviceStateChanged(DeviceController deviceController)
    {
      // Dispatch is by runtime type in the order WLAN, WWAN, WAN; a controller of any other type
      // is ignored.
      if (deviceController is WlanDeviceController)
        {
        WlanDeviceStateChanged((WlanDeviceController)deviceController);
        }
      else if (deviceController is WwanDeviceController)
        {
        WwanDeviceStateChanged((WwanDeviceController)deviceController);
        }
      else if (deviceController is WanDeviceController)
        {
        WanDeviceStateChanged((WanDeviceController)deviceController);
        }
    }

    private void WwanDeviceStateChanged(WwanDeviceController device)
    {
      PhysicalState state = device.DeviceState.State;
      // Unlike WLAN and WAN, a WWAN device that is not activated counts as disconnected even when
      // its physical state is not in the disconnected set.
      if (!device.DeviceState.Activated || IsDeviceDisconnected(state))
        {
        SetGroupDisconnected(ProfileGroup.Wwan);
        return;
        }

      // The device's active profile ID may be null or unknown, which gives a null item. That case
      // still goes to SetItemState, which ignores a null item for connecting states. An item from
      // another group is only traced.
      ProfileItem pi = this[device.NetworkProperties.ActiveProfile];
      if (pi != null && pi.Group != ProfileGroup.Wwan)
        {
        TraceError("Wrong profile type in DeviceStatusChanged Notification for Wwan Technology.");
        }
      else
        SetItemState(ProfileGroup.Wwan, state, pi);
    }

    private void WlanDeviceStateChanged(WlanDeviceController device)
    {
      PhysicalState state = device.DeviceState.State;
      if (IsDeviceDisconnected(state))
        {
        SetGroupDisconnected(ProfileGroup.Wlan);
        return;
        }

      ProfileItem pi = this[device.NetworkProperties.ActiveProfile];
      if (pi != null && pi.Group != ProfileGroup.Wlan)
        {
        TraceError("Wrong profile type in DeviceStatusChanged Notification for Wlan Technology.");
        }
      else
        SetItemState(ProfileGroup.Wlan, state, pi);
    }

    private void WanDeviceStateChanged(WanDeviceController device)
    {
      PhysicalState state = device.DeviceState.State;
      if (IsDeviceDisconnected(state))
        {
        SetGroupDisconnected(ProfileGroup.Wan);
        return;
        }

      ProfileItem pi = this[device.NetworkProperties.ActiveProfile];
      if (pi != null && pi.Group != ProfileGroup.Wan)
        {
        TraceError("Wrong profile type in DeviceStatusChanged Notification for Wan Technology.");
        }
      else
        SetItemState(ProfileGroup.Wan, state, pi);
    }

    private static bool IsDeviceDisconnected(PhysicalState physicalState)
    {
      // Every listed state puts the whole group into Disconnected. Connected, the connecting and
      // disconnecting phases and ChangingToLTE are not listed, so they go on to SetItemState
      // instead.
      return (physicalState == PhysicalState.Idle ||
              physicalState == PhysicalState.Blocked ||
              physicalState == PhysicalState.DeviceNotPresent ||
              physicalState == PhysicalState.NoRf ||
              physicalState == PhysicalState.DeviceError ||
              physicalState == PhysicalState.Removed ||
              physicalState == PhysicalState.Searching ||
              physicalState == PhysicalState.LowPower ||
              physicalState == PhysicalState.NoService ||
              physicalState == PhysicalState.Disabled ||
              physicalState == PhysicalState.SimLocked ||
              physicalState == PhysicalState.Initializing ||
              physicalState == PhysicalState.FirmwareUpdating ||
              physicalState == PhysicalState.PinRequired ||
              physicalState == PhysicalState.Disconnected ||
              physicalState == PhysicalState.WaitingForInsertion ||
              physicalState == PhysicalState.Unknown
              );
    }

    /// <summary>
    /// Returns true only when the request was accepted and the item was moved to a transitional
    /// state, apart from the WAN prompt case below. Final Active or Connected states come later,
    /// through controller and device events.
    /// </summary>
    private bool ChangeProfileItemState(ProfileItem targetProfileItem, ProfileStateCommand command)
    {
      bool result = false;
      switch (targetProfileItem.Group)
        {
        case ProfileGroup.Location:
          {
          _managerLock.EnterReadLock();
          try
            {
            if (command == ProfileStateCommand.Activate)
              {
              // A location is connected from an inactive state (None, Deactivated, Disconnected) or
              // Deactivating; from any other state the command does nothing and returns false.
              if (targetProfileItem.State == ProfileState.None || targetProfileItem.State == ProfileState.Deactivated ||
                  targetProfileItem.State == ProfileState.Disconnected || targetProfileItem.State == ProfileState.Deactivating)
                {
                // Any other Active or Activating location is moved to Deactivating only after the
                // controller accepts, and the target moves to Activating. A refused request resets
                // the target to None. Instance_LocationActivated later sets the final state.
                result = LocationProfileController.Instance.ConnectProfile(targetProfileItem.ID);
                if (targetProfileItem.State != ProfileState.Active)
                  {
                if (result)
                  {
                  foreach (ProfileItem pi in _items) // in the worst case all the same. no much performance degradation
                    {
                    if (pi.Group == ProfileGroup.Location && (pi.State == ProfileState.Active || pi.State == ProfileState.Activating) && pi.ID != targetProfileItem.ID)
                      pi.InvokeStateChanged(ProfileState.Deactivating);
                    }

                  targetProfileItem.InvokeStateChanged(ProfileState.Activating);
                  }
                else if (targetProfileItem.State != ProfileState.Active)
                    targetProfileItem.InvokeStateChanged(ProfileState.None);
                    }
                }
              }
            else if (command == ProfileStateCommand.DeActivate)
              {
              // Deactivate is only sent from Active or Activating; the item goes to None as soon
              // as the controller accepts.
              if (targetProfileItem.State == ProfileState.Active || targetProfileItem.State == ProfileState.Activating)
                {
                result = LocationProfileController.Instance.DisconnectProfile(targetProfileItem.ID);
                if (result)
                  targetProfileItem.InvokeStateChanged(ProfileState.None);
                }
              }
            else
              {
              SMTraceUtility.Trace(LogMessageCategories.Error, "Invalid command: " + command);
              // Commands other than Activate and DeActivate are logged and refused; the finally
              // block still releases the read lock.
              return false;
              }
            }
          finally
            {
            _managerLock.ExitReadLock();
            }
          }
          break;

        case ProfileGroup.Wlan:
        case ProfileGroup.Wwan:
        case ProfileGroup.Wan:
        case ProfileGroup.Gps:
          switch (command)
            {
            case ProfileStateCommand.Activate:
              // Technology profiles have no activate state; they are connected instead.
              SMTraceUtility.Trace(LogMessageCategories.Error, "Invalid Command: " + command);
              return false;

            case ProfileStateCommand.Connect:
              {
              // The device idle check runs first, so its "disconnect device first" message can
              // appear even when the item's own state would stop the connect. The item must be
              // Disconnected or Disconnecting.
              if (CheckDeviceIdleState(targetProfileItem.Group) && (targetProfileItem.State == ProfileState.Disconnected || targetProfileItem.State == ProfileState.Disconnecting))
                {
                // A WAN profile without a remembered password is not connected here; the prompt
                // handler is asked instead. The item shows Connecting while it runs. A false
                // answer puts it back to Disconnected with result true, a true answer leaves it
                // Connecting with result false, and with no subscriber nothing changes.
                if ((targetProfileItem.Group == ProfileGroup.Wan) && !((WanTechnologyProfile)targetProfileItem.Profile).RememberPassword)
                  {
                  var connectPrompt = new WANConnectPrompt { TechnologyID = targetProfileItem.ID };
                  if (_wanConnectPromptEvent != null)
                    {
                    targetProfileItem.InvokeStateChanged(ProfileState.Connecting);
                    if (!_wanConnectPromptEvent(this, new GenericEventArgs<WANConnectPrompt>(connectPrompt)))
                      {
                      targetProfileItem.InvokeStateChanged(ProfileState.Disconnected);
                      result = true;
                      }
                    }
                  }
                else
                  {
                  // A blocking Ethernet rule returns false before any connect request is sent; the
                  // rule has already shown its own message.
                  if (CheckEthernetPriorityRule(targetProfileItem.Group))
                    return result;

                  // Connecting is set only after the controller accepts the request; Connected
                  // comes later through SetItemState when the device reports it.
                  if (TechnologyProfileController.Instance.ConnectProfile(targetProfileItem.ID))
                    {
                    targetProfileItem.InvokeStateChanged(ProfileState.Connecting);
                    result = true;
                    }
                  }
                }
              }
              break;

            case ProfileStateCommand.Disconnect:
              // The request is sent only while the GPS device is ConnectingReal or Connected, and
              // it names the lowercased group rather than the item ID, so a Gps item sends "gps".
              // In any other device state the result stays false and the item is unchanged.
              Trace.WriteLine("GPS state = " + targetProfileItem.State.ToString());
              GpsDeviceController gpsController = ApplicationManager.DeviceManager.GetDeviceController<GpsDeviceController>();
              if (gpsController != null && (gpsController.DeviceState.State == PhysicalState.ConnectingReal || gpsController.DeviceState.State == PhysicalState.Connected))
                {
                bool disconnect = TechnologyProfileController.Instance.DisconnectProfile(targetProfileItem.Group.ToString().ToLower());
                if (disconnect)
                    {
                    targetProfileItem.InvokeStateChanged(ProfileState.Disconnecting);
                    result = true;
                    }
                }
              break;
            }
          break;
        }

      return result;
    }

    /// <summary>
    /// SMR 17/18: Traffic Rules for Broadband and ATMC.
    /// If LAN adapter is active and the respective Traffic Rule is enabled, then block Wireless Profiles.
    /// </summary>
    private bool CheckEthernetPriorityRule(ProfileGroup group)
    {
      // Returns true when the connect must be blocked. WAN and Location are never blocked.
      // Blocking also needs a LAN controller that reports a connection and readable program
      // settings. Then WLAN is blocked when DisableWifiOnLanDetect is set and WWAN when
      // DisableBroadbandOnLanDetect is set, each with its own message key. GPS falls through
      // unblocked.
      bool result = false;
      if (group == ProfileGroup.Wan || group == ProfileGroup.Location)
        return result;

      LanDeviceController lanController = DeviceManager.Instance.GetDeviceController<LanDeviceController>();
      if (lanController == null || !lanController.NetworkProperties.IsConnected)
        return result;

      ProgramSettings ps = SettingsController.Instance.GetProgramSettings();
      if (ps == null)
        return result;

      if (group == ProfileGroup.Wlan && ps.DisableWifiOnLanDetect)
      {
        if (_showMessage != null)
          _showMessage(this, new GenericEventArgs<string>("ProfileManager_DisableWiFiOption_Message"));
        result = true;
      }
      else if (group == ProfileGroup.Wwan && ps.DisableBroadbandOnLanDetect)
      {
        if (_showMessage != null)
          _showMessage(this, new GenericEventArgs<string>("ProfileManager_DisableMobileBroadbandOption_Message"));
        result = true;
      }
      return result;
    }

    /// <summary>
    /// True only when the group's device reports Idle; otherwise a message key asking to disconnect
    /// that device first is raised. A Location group, or any other unhandled group, returns false
    /// without a message.
    /// </summary>
    private bool CheckDeviceIdleState(ProfileGroup group)
    {
      bool result = false;
      switch (group)
        {
        case ProfileGroup.Wan:
          result = (DeviceManager.Instance.GetDeviceController<WanDeviceController>()).DeviceState.State == PhysicalState.Idle;
          if (_showMessage != null)
            {
            if (!result)
              {
              _showMessage(this, new GenericEventArgs<string>("ProfileManager_DisconnectDialUpDevice_BeforeProfileConnect_Message"));
              }
            }
          break;

        case ProfileGroup.Wlan:
          result = (DeviceManager.Instance.GetDeviceController<WlanDeviceController>()).DeviceState.State == PhysicalState.Idle;
          if (_showMessage != null)
            {
            if (!result)
              {
              _showMessage(this, new GenericEventArgs<string>("ProfileManager_DisconnectWiFiDevice_BeforeProfileConnect_Message"));
              }
            }
          break;

        case ProfileGroup.Wwan:
          result = (DeviceManager.Instance.GetDeviceController<WwanDeviceController>()).DeviceState.State == PhysicalState.Idle;
          if (_showMessage != null)
            {
            if (!result)
              {
              _showMessage(this, new GenericEventArgs<string>("ProfileManager_DisconnectMobileBroadbandDevice_BeforeProfileConnect_Message"));
              }
            }
          break;

        case ProfileGroup.Gps:
          result = (DeviceManager.Instance.GetDeviceController<GpsDeviceController>()).DeviceState.State == PhysicalState.Idle;
          if (_showMessage != null)
          {
            if (!result)
            {
              _showMessage(this, new GenericEventArgs<string>("ProfileManager_DisconnectGpsDevice_BeforeProfileConnect_Message"));
            }
          }
          break;
        }

      return result;
    }

    /// <summary>
    /// Maps the device state onto the group's items. The connecting phases and ChangingToLTE set
    /// the active item to Connecting and its siblings to Disconnected, and do nothing when the item
    /// is null. DisconnectingPhase2 moves Connected or Connecting items to Disconnecting and the
    /// rest to Disconnected. Connected resets the group, then marks the active item Connected. Any
    /// other state changes nothing.
    /// </summary>
    private void SetItemState(ProfileGroup group, PhysicalState physicalDeviceSate, ProfileItem profileItem)
    {
      _managerLock.EnterReadLock();
      try
        {
        switch (physicalDeviceSate)
          {
          case PhysicalState.ConnectingPhase2:
          case PhysicalState.ConnectingReal:
          case PhysicalState.ChangingToLTE:
            if (profileItem != null)
              {
              profileItem.InvokeStateChanged(ProfileState.Connecting);
                foreach (ProfileItem pi in _items)
                {
                ProfileItem item = pi;
                if (item.Group == group && !item.Equals(profileItem))
                  item.InvokeStateChanged(ProfileState.Disconnected);
                  }
              }
            break;

          case PhysicalState.DisconnectingPhase2:
            foreach (ProfileItem pi in _items)
              {
              ProfileItem item = pi;
              if (item.Group == group)
                {
                if (
                    item.State == ProfileState.Connected ||
                    item.State == ProfileState.Connecting)
                  item.InvokeStateChanged(ProfileState.Disconnecting);
                else
                  item.InvokeStateChanged(ProfileState.Disconnected);
                }
              }
            break;

          case PhysicalState.Connected:
            // Takes the read lock again inside this one, which the recursive lock allows.
            // Resetting the group first leaves exactly the active item Connected.
            SetGroupDisconnected(group);
            if (profileItem != null)
              profileItem.InvokeStateChanged(ProfileState.Connected);
            break;

          case PhysicalState.Connecting:
            break;

          case PhysicalState.Idle:
            break;
          }
        }
      finally
        {
        _managerLock.ExitReadLock();
        }
    }

    /// <summary>
    /// This function set Connected state to appropriate TechnologyProfile based of profile ID
    /// (if device was pre-connected).
    /// </summary>
    /// <param name="profileID">ID of profile to be connected</param>
    private void SetItemConnectedStateById(string profileID)
    {
      // Used at start for profiles already connected before the manager ran; an unknown ID is
      // logged and nothing changes.
      ProfileItem profileItem = this[profileID];
      if (profileItem == null)
        {
        SMTraceUtility.Info(LogMessageCategories.Error, "Cannot find Technology Profile for ID: " + profileID);
        return;
        }

      profileItem.InvokeStateChanged(ProfileState.Connected);
    }

    private void SetGroupDisconnected(ProfileGroup group)
    {
      _managerLock.EnterReadLock();
      try
        {
        // Location items have no connection state, so the group is skipped; the return inside try
        // still releases the lock.
        if (group == ProfileGroup.Location)
          return;

        foreach (ProfileItem pi in _items)
          {
          // Only items not already Disconnected are notified, so repeated calls raise no duplicate
          // state changes.
          if (pi.Group == group && pi.State != ProfileState.Disconnected)
          {
            pi.InvokeStateChanged(ProfileState.Disconnected);
          }
          }
        }
      finally
        {
        _managerLock.ExitReadLock();
        }
    }

    private void OnTechnologyProfileSaved(object sender, EntityChangedEventArgs<PelsaTor.Presentation.TechnologyProfile> e)
    {
      SMTraceUtility.Info(LogMessageCategories.Debug, "ProfileManager;OnTechnologyProfileSaved; ProfileID=" + e.NewEntity.ID);
      ProfileItem profileItem;
      // A null original entity means the profile is new. A changed profile goes to the else
      // branch, which updates the existing item in place.
      if (e.OriginalEntity == null)
        {
        profileItem = new ProfileItem(e.NewEntity);
        if (profileItem.Group == ProfileGroup.Location)
          {
          SMTraceUtility.Trace(LogMessageCategories.Error, "Invalid ProfileItem Group: " + profileItem.Group);
          return;
          }

        // The whole list is rebuilt from the controllers rather than adding this one item, which
        // also raises ProfilesInvalidated before ProfileAdded. The item passed to ProfileAdded is
        // the one built just above, separate from the entries InvalidateProfiles creates.
        InvalidateProfiles();

        if (_profileAdded != null)
          _profileAdded(profileItem);

        /* Add new technology profile at the beginning of sorted list of the same group. */

        if (!_order.Contains(profileItem.ID))
          {
          // A new ID goes just before the first ID in _order that belongs to the same group, or at
          // the end if the group has none. Example: _order [a(Wlan), b(Wwan), c(Wlan)] with a new
          // Wwan d gives [a, d, b, c]; a new Gps profile with no Gps in the order is appended.
          bool inserted = false;
          for (int i = 0; i < _order.Count; ++i)
            {
            ProfileItem current = this[_order[i]];
            if (current != null && current.Group == profileItem.Group)
              {
              _order.Insert(i, profileItem.ID);
              inserted = true;
              break;
              }
            }
          if (!inserted)
            _order.Add(profileItem.ID);

          SaveOrder();
          }
        else
          {
          SMTraceUtility.Trace(LogMessageCategories.Error, "New Profile ID '" + profileItem.ID + "' found in existing Tech Profile Order List");
          // An ID already present in the order is logged and the order is left as is; the method
          // returns before the count trace below.
          return;
          }
        }
      else
        {
        profileItem = this[e.OriginalEntity.ID];
        if (profileItem == null)
          {
          SMTraceUtility.Trace(LogMessageCategories.Error, "Cannot find Profile: " + e.OriginalEntity.ID);
          return;
          }

        if (profileItem.Group == ProfileGroup.Location)
          {
          SMTraceUtility.Trace(LogMessageCategories.Error, "Invalid ProfileItem Group: 'Location'");
          return;
          }

        // The existing wrapper takes the new entity in place, so its ID and its position in _order
        // stay the same.
        profileItem.InvokePropertiesChanged(e.NewEntity);
        if (_profilePropertiesChanged != null)
          _profilePropertiesChanged(profileItem);
        }
      // The read lock is taken only so the count in the trace is read under it.
      _managerLock.EnterReadLock();
      try
        {
        SMTraceUtility.Info(LogMessageCategories.Debug, "ProfileManager;OnTechnologyProfileSaved; _items.Count=" + _items.Count);
        }
      finally
        {
        _managerLock.ExitReadLock();
        }
    }

    private void OnLocationProfileSaved(object sender, EntityChangedEventArgs<LocationProfile> e)
    {
      ProfileItem profileItem;
      if (e.OriginalEntity == null)
        {
        // Unlike technology profiles, a new location is appended straight to _items without a
        // rebuild, and it is not placed in _order.
        profileItem = new ProfileItem(e.NewEntity);
        if (profileItem.Group == ProfileGroup.Location)
          {
          _managerLock.EnterWriteLock();
          try
            {
            _items.Add(profileItem);
            }
          finally
            {
            _managerLock.ExitWriteLock();
            }
          if (_profileAdded != null)
            _profileAdded(profileItem);
          }
        else
          {
          SMTraceUtility.Trace(LogMessageCategories.Error, "Invalid ProfileItem Group: " + profileItem.Group);
          }
        }
      else
        {
        profileItem = this[e.OriginalEntity.ID];
        if (profileItem == null)
          {
          SMTraceUtility.Trace(LogMessageCategories.Error, "Cannot find Profile: " + e.OriginalEntity.ID);
          }
        else if (profileItem.Group == ProfileGroup.Location)
          {
          profileItem.InvokePropertiesChanged(e.NewEntity);
          if (_profilePropertiesChanged != null)
            _profilePropertiesChanged(profileItem);
          }
        else
          {
          SMTraceUtility.Trace(LogMessageCategories.Error, "Invalid ProfileItem Group: " + profileItem.Group);
          }
        }
    }

    /// <summary>
    /// Shared by both controllers' ProfileDeleted events. The item is removed under the write lock,
    /// ProfileRemoved is raised after the lock is released, and a technology ID is then dropped
    /// from _order and the order is saved again.
    /// </summary>
    private void Instance_ProfileDeleted(object sender, ProfileActionEventArgs e)
    {
      SMTraceUtility.Info(LogMessageCategories.Debug, "ProfileManager;Instance_ProfileDeleted; e.ProfileId=" + e.ProfileId);
      ProfileItem profileItem = this[e.ProfileId];
      if (profileItem == null)
        {
        SMTraceUtility.Trace(LogMessageCategories.Error, "Cannot find Profile: " + e.ProfileId);
        }
      else
        {
        _managerLock.EnterWriteLock();
        try
          {
          _items.Remove(profileItem);
          }
        finally
          {
          _managerLock.ExitWriteLock();
          }
        if (_profileRemoved != null)
          _profileRemoved(profileItem);

        _managerLock.EnterReadLock();
        try
          {
          SMTraceUtility.Info(LogMessageCategories.Debug, "ProfileManager;OnTechnologyProfileSaved; _items.Count=" + _items.Count);
          }
        finally
          {
          _managerLock.ExitReadLock();
          }
        if (profileItem.Group != ProfileGroup.Location)
          {
          if (_order.Contains(profileItem.ID))
            {
            _order.Remove(profileItem.ID);
            SaveOrder();
            }
          else
            {
            // A technology ID missing from the order is only logged; the item has already been
            // removed and listeners told.
            SMTraceUtility.Trace(LogMessageCategories.Error, "Cannot find Profile: " + profileItem.ID);
            }
          }
        }
    }

    private static List<string> GetTechnologyProfileOrder()
    {
      // When the controller supplies a list, that list object itself becomes _order. A null order,
      // or one with a null SortedList, yields a new empty list; only the null order is traced.
      ProfileOrder order = TechnologyProfileController.Instance.GetProfileOrder();
      if (order != null)
        {
        if (order.SortedList != null)
          {
          return order.SortedList;
          }
        }
      else
        {
        SMTraceUtility.Trace(LogMessageCategories.Error, "Faild to get TechnologyProfile Order from Service.\nEmpty List is returned...");
        }

      return new List<string>();
    }

    private static bool SetTechnologyProfileOrder(List<string> order)
    {
      // The order is saved with an empty location, so it applies to all locations.
      return TechnologyProfileController.Instance.SetProfileOrder(
        new ProfileOrder { LocationProfile = string.Empty, SortedList = order });
    }

    /// <summary>
    /// Gets count of the technology profile items (doesn't count 'Location' profile items)
    /// </summary>
    /// <returns></returns>
    private int GetTechnologyProfileItemsCount()
    {
      // Counts every non-location item, so GPS items count only when they were loaded, which needs
      // WWAN power on. TechnologyProfileOrder's setter compares its input length against this
      // count.
      int count = 0;
      _managerLock.EnterReadLock();
      try
        {
        foreach (ProfileItem pi in _items)
          if (pi.Group != ProfileGroup.Location)
            count++;
        }
      finally
        {
        _managerLock.ExitReadLock();
        }
      return count;
    }

    private void SaveOrder()
    {
      // Listeners hear of the new order only when the controller accepted it; a failure is only
      // traced and _order keeps the local change.
      if (SetTechnologyProfileOrder(_order))
        {
        if (_technologyProfileOrderChanged != null)
          _technologyProfileOrderChanged(_order);
        }
      else
        {
        SMTraceUtility.Trace(LogMessageCategories.Error, "Faild to send TechnologyProfile Order to Service!!!");
        }
    }

    /// <summary>
    /// Brings _order in line with _items. It adds every item ID it lacks, location items included,
    /// drops IDs that have no item, and saves only when something changed, without raising the
    /// order event. Example: order [a, x] with items a and b becomes [a, x, b], then [a, b] because
    /// x has no item, and is then saved.
    /// </summary>
    private void InvalidateOrder()
    {
      bool isInvalidated = false;

      var toDelete = new List<string>(4);
      _managerLock.EnterReadLock();
      try
        {
        foreach (ProfileItem pi in _items)
          {
          if (!_order.Contains(pi.ID))
            {
            _order.Add(pi.ID);
            isInvalidated = true;
            }
          }
        }
      finally
        {
        _managerLock.ExitReadLock();
        }

      // Stale IDs are collected first and removed afterwards, because removing from _order while
      // enumerating it would throw InvalidOperationException. The indexer lookup ignores case.
      foreach (string orderID in _order)
        {
        if (this[orderID] == null)
          toDelete.Add(orderID);
        }

      if (toDelete.Count > 0)
        {
        isInvalidated = true;
        foreach (string orderID in toDelete)
          _order.Remove(orderID);
        }

      if (isInvalidated)
        SetTechnologyProfileOrder(_order);
    }

    private void GetAllLocations()
    {
      LocationProfile[] locations = LocationProfileController.Instance.GetProfileList(false);

      foreach (LocationProfile location in locations)
        {
        // The default location never gets an item, so it is absent from every location list and
        // lookup.
        if (location.ID == Global.DefaultLocationProfileID)
          continue;

        if (!location.Global)
          {
          bool changed = false;
          // Drops technology IDs the controller no longer knows, and saves the location only if
          // something was removed. The --i keeps the index on the element that slid into the
          // removed slot. Example: [t1, t2, t3] with t2 unknown removes index 1, steps back to 0,
          // and the loop then checks t3 at index 1.
          for (int i = 0; i < location.TechnologyProfiles.Count; ++i)
            {
            if (TechnologyProfileController.Instance.GetProfile(location.TechnologyProfiles[i]) == null)
              {
              location.TechnologyProfiles.RemoveAt(i);
              --i;
              changed = true;
              }
            }
          if (changed)
            LocationProfileController.Instance.SetProfile(location);
          }

        // The write lock is taken per item rather than around the whole loop, so readers can run
        // between additions.
        _managerLock.EnterWriteLock();
        try
          {
        _items.Add(new ProfileItem(location));
      }
        finally
          {
          _managerLock.ExitWriteLock();
          }
        }
    }

    private void GetAllTechnologies(bool forceReread)
    {
      // DefaultProfilesCount is reset before the list is read.
      TechnologyProfileController.Instance.DefaultProfilesCount = 0;
      TechnologyProfile[] profiles = TechnologyProfileController.Instance.GetProfileList(forceReread);

      // Clearing _items also drops location items, which is why every caller that forces a reread
      // calls GetAllLocations right after.
      if (forceReread)
        {
        _managerLock.EnterWriteLock();
        try
          {
        _items.Clear();
      }
        finally
          {
          _managerLock.ExitWriteLock();
          }
        }

      bool powerOn = false;

      // GPS profiles are loaded only when a WWAN controller exists and reports power on; without a
      // WWAN controller powerOn stays false and GPS is skipped.
      WwanDeviceController wwanController = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();

      if (wwanController != null)
      {
        powerOn = wwanController.PowerProperties.IsPowerOn;
      }

      foreach (PelsaTor.Presentation.TechnologyProfile profile in profiles)
        {
        SMTraceUtility.Info(LogMessageCategories.Debug, "ProfileManager;GetAllTechnologies; ProfileID=" + profile.ID);
        bool skip = false;
        switch (profile.Type)
          {
          case PelsaTor.Common.TechnologyType.WAN:
          case PelsaTor.Common.TechnologyType.WLAN:
          case PelsaTor.Common.TechnologyType.WWAN:
            break;
          case PelsaTor.Common.TechnologyType.GPS:
            if (!powerOn)
            {
              skip = true;
            }
            break;
          // Technology types other than the four handled ones are never placed in _items.
          default:
            skip = true;
            break;
          }
        if (!skip)
          {
          _managerLock.EnterWriteLock();
          try
            {
            _items.Add(new ProfileItem(profile));
            }
          finally
            {
            _managerLock.ExitWriteLock();
            }
          }
        }
    }

    private void DefineActiveTechnologies()
    {
      // Only IDs that have an item are recorded; unknown IDs are logged. No state-change event is
      // raised for this starting state.
      List<string> activeTechProfiles = TechnologyProfileController.Instance.ActiveProfiles;

      foreach (string profileId in activeTechProfiles)
        {
        ProfileItem activeTechProfile = this[profileId];
        if (activeTechProfile == null)
          {
          SMTraceUtility.Trace(LogMessageCategories.Error, "Cannot find active profile with ID '" + profileId + "'");
          continue;
          }

        SetActiveTechnologyProfileID(profileId);
        }
    }

    private void DefineActiveLocation()
    {
      // With no active location the ID stays null, as ClearActiveLocationAndTechnologyLists left
      // it.
      string activeLocProfileId = LocationProfileController.Instance.ActiveProfile;
      if (activeLocProfileId == null)
        return;

      ProfileItem activeLocProfile = this[activeLocProfileId];
      if (activeLocProfile == null)
        {
        SMTraceUtility.Trace(LogMessageCategories.Error, "Cannot find active location profile with ID '" + activeLocProfileId + "'");
        return;
        }

      _managerLock.EnterReadLock();
      try
        {
        // Every location is first set to None, so exactly one location ends up Active after the
        // lines below.
        foreach (ProfileItem pi in _items)
          {
          if (pi.Group == ProfileGroup.Location)
            pi.InvokeStateChanged(ProfileState.None);
          }
        }
      finally
        {
        _managerLock.ExitReadLock();
        }

      activeLocProfile.InvokeStateChanged(ProfileState.Active);
      SetActiveLocationProfileID(activeLocProfile.ID);
    }

    private void DefineConnectedTechnologies()
    {
      // For each present device that reports an active profile, the group is reset to Disconnected
      // and that profile is marked Connected, so the list matches connections made before the
      // manager started.
      WlanDeviceController wlanController = DeviceManager.Instance.GetDeviceController<WlanDeviceController>();
      if (wlanController != null && wlanController.Present)
        {
        if (wlanController.NetworkProperties.ActiveProfile != null)
          {
          SetGroupDisconnected(ProfileGroup.Wlan);
          SetItemConnectedStateById(wlanController.NetworkProperties.ActiveProfile);
          }
        }

      WwanDeviceController wwanController = DeviceManager.Instance.GetDeviceController<WwanDeviceController>();
      // WWAN counts only with the radio on and the SIM neither blocked nor locked; otherwise its
      // profiles keep their loaded states.
      if (wwanController != null &&
          wwanController.Present &&
          wwanController.RadioProperties.RadioOn &&
          !wwanController.IsSimBlocked &&
          !wwanController.IsSimLocked)
        {
        if (wwanController.NetworkProperties.ActiveProfile != null)
          {
          SetGroupDisconnected(ProfileGroup.Wwan);
          SetItemConnectedStateById(wwanController.NetworkProperties.ActiveProfile);
          }
        }

      WanDeviceController wanController = DeviceManager.Instance.GetDeviceController<WanDeviceController>();
      if (wanController != null && wanController.Present)
        {
        if (wanController.NetworkProperties.ActiveProfile != null)
          {
          SetGroupDisconnected(ProfileGroup.Wan);
          SetItemConnectedStateById(wanController.NetworkProperties.ActiveProfile);
          }
        }

      GpsDeviceController gpsController = DeviceManager.Instance.GetDeviceController<GpsDeviceController>();
      if (gpsController != null && gpsController.Present)
        {
        // GPS has no active-profile property; the device must be Connected, and its
        // DeviceState.Alias is used as the profile ID.
        if (gpsController.DeviceState.State == PhysicalState.Connected)
          {
          SetGroupDisconnected(ProfileGroup.Gps);
          SetItemConnectedStateById(gpsController.DeviceState.Alias);
        }
      }
    }

    private static void TraceError(string message)
    {
      // Despite the name, it logs under the Warning category with a fixed prefix.
      SMTraceUtility.Trace(LogMessageCategories.Warning, "UI ProfileManager: " + message);
    }

    #endregion Private Methods

    #region Start/Stop Methods

    private void Initialize()
    {
      //Start of Controllers invokes DEFAULT profile creation: Must be Before GetAllTechnologies()/GetAllLocations()
                      LocationProfileController.Instance.Start();
                      // Both controllers start before anything is read, and the location
                      // controller starts first.
                      TechnologyProfileController.Instance.Start();

      _managerLock.EnterWriteLock();
      try
        {
                    _items.Clear();
      }
      finally
        {
        _managerLock.ExitWriteLock();
        }
      // Active markers are cleared together with the list, so nothing from an earlier run points
      // at items that may no longer exist.
      ClearActiveLocationAndTechnologyLists();

      // Technologies load first because the forced reread clears _items; loading locations first
      // would lose them.
      GetAllTechnologies(true);
      GetAllLocations();

      if (_order != null)
        _order.Clear();

      // The previous order is cleared and replaced by the controller's list, and is then repaired
      // against the items just loaded.
      _order = GetTechnologyProfileOrder();
      InvalidateOrder();

      // Connected states come from the devices before the active location and active technology
      // IDs come from the controllers.
      DefineConnectedTechnologies();
      DefineActiveLocation();

      DefineActiveTechnologies();

      // Every loaded item is replayed to existing ProfileAdded subscribers while the read lock is
      // held, so a subscriber must not change _items from this callback: entering the write lock
      // there would throw.
      ProfileItemEventHandler handler = _profileAdded;
      if (handler != null)
        {
        _managerLock.EnterReadLock();
        try
          {
      foreach (ProfileItem pi in _items)
            {
              handler(pi);
            }
          }
        finally
          {
          _managerLock.ExitReadLock();
          }
        }
    }

    private static void Close()
    {
      // Stops the controllers in the reverse of their start order.
      TechnologyProfileController.Instance.Stop();
      LocationProfileController.Instance.Stop();
    }

    #endregion // Start/Stop Methods

    #region Subscribe/Unscribe for Events

    private void SubscribeForEvents()
    {
      // WWAN device and power events are hooked only if a WWAN controller exists when Start runs.
      WwanDeviceController wwanController = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
      if (wwanController != null)
      {
        wwanController.PowerProperties.PowerStateChanged += PowerProperties_PowerStateChanged;
        wwanController.DeviceStateChanged += wwan_DeviceStateChanged;
      }
      DeviceManager.Instance.DeviceStateChanged += Instance_DeviceStateChanged;

      LocationProfileController.Instance.ProfileChanged += OnLocationProfileSaved;
      // The same delete handler serves both controllers, because Instance_ProfileDeleted works out
      // the group from the item itself.
      LocationProfileController.Instance.ProfileDeleted += Instance_ProfileDeleted;
      LocationProfileController.Instance.LocationDeActivated += Instance_LocationDeActivated;
      LocationProfileController.Instance.LocationActivated += Instance_LocationActivated;

      TechnologyProfileController.Instance.ProfileChanged += OnTechnologyProfileSaved;
      TechnologyProfileController.Instance.ProfileDeleted += Instance_ProfileDeleted;
      TechnologyProfileController.Instance.TechnologyConnected += Instance_TechnologyConnected;
      TechnologyProfileController.Instance.TechnologyDisconnected += Instance_TechnologyDisconnected;
      TechnologyProfileController.Instance.WANConnectPromptEvent += Instance_WANConnectPromptEvent;

      TechnologyProfileController.Instance.WwanProfileCreatedBySMManager += Instance_WwanProfileCreatedBySMManager;
      TechnologyProfileController.Instance.MultiplyDefaultProfilesCreated += Instance_MultiplyDefaultProfilesCreated;
    }

    void wwan_DeviceStateChanged(object sender, DeviceStateChangedEventArgs e)
    {
      // Rebuilds the list when the WWAN device leaves ConnectingPhase2, NoRf or ChangingToLTE, or
      // when it reaches Idle from one of the listed not-ready states. Example: NoRf to Searching
      // triggers a rebuild, while Searching to Idle does not, since Searching is not in the second
      // list.
      if (e.PreviousState.State == PhysicalState.ConnectingPhase2 && e.CurrentState.State != PhysicalState.ConnectingPhase2 ||
          e.PreviousState.State == PhysicalState.NoRf && e.CurrentState.State != PhysicalState.NoRf ||
          e.PreviousState.State == PhysicalState.ChangingToLTE && e.CurrentState.State != PhysicalState.ChangingToLTE)
          {
        InvalidateProfiles();
        }
      else
      {
        // Disconnected names Idle too, so an Idle update that changes only other fields is no arrival at Idle.
        if (e.PreviousState.State != e.CurrentState.State && (e.PreviousState.State == PhysicalState.Unknown
          || e.PreviousState.State == PhysicalState.DeviceNotPresent
          || e.PreviousState.State == PhysicalState.Disconnected
          || e.PreviousState.State == PhysicalState.WaitingForInsertion
          || e.PreviousState.State == PhysicalState.WaitingForSimInitialization
          || e.PreviousState.State == PhysicalState.TimeoutErrorDevice
          || e.PreviousState.State == PhysicalState.Disabled)
          && e.CurrentState.State == PhysicalState.Idle)
        {
          InvalidateProfiles();
      }
    }
    }

    /// <summary>
    /// Invalidates the profiles.
    /// </summary>
    private void InvalidateProfiles()
    {
      // Only _items is rebuilt. _order, the active location ID and the active technology IDs are
      // left as they are, and no per-item add or remove events are raised, so listeners rely on
      // ProfilesInvalidated to re-read the list.
      SMTraceUtility.Info(LogMessageCategories.Debug, "[ProfileManager] : Invalidating profiles.");
      // clear profiles list, which will be rebuilt after profiles are invalidated by profile controllers
      _managerLock.EnterWriteLock();
      try
      {
        _items.Clear();
      }
      finally
      {
        _managerLock.ExitWriteLock();
      }

      // reinit the profile list: the locations too, which the clear above dropped as well
      GetAllTechnologies(true);
      GetAllLocations();

      if (null != _profilesInvalidated)
        _profilesInvalidated(this, EventArgs.Empty);
    }

    void PowerProperties_PowerStateChanged(object sender, GenericEventArgs<PowerState> e)
    {
      // Reacts only to power going Off. With no ProfileRemoved subscriber it returns early and
      // leaves _items untouched.
      if (e.Message != PowerState.Off)
        return;

      if (_profileRemoved == null)
        return;

      List<ProfileItem> profileItems;

      _managerLock.EnterWriteLock();
      try
      {
        // Returning inside try still releases the write lock. The items are copied before the list
        // is cleared, so listeners can be told about each one after the lock is released.
        if (_items.Count < 1)
          return;

        profileItems = new List<ProfileItem>(_items);
        _items.Clear();
      }
      finally
      {
        _managerLock.ExitWriteLock();
      }

      if (profileItems == null)
        return;


      // ProfileRemoved runs outside the lock, once per removed item. _order and the active markers
      // are left unchanged.
      foreach (ProfileItem pi in profileItems)
        _profileRemoved(pi);
    }

    private void UnscribeForEvents()
    {
      // Mirrors SubscribeForEvents; the WWAN controller is looked up again at the end, and its
      // handlers are removed only if one exists.
      DeviceManager.Instance.DeviceStateChanged -= Instance_DeviceStateChanged;

      LocationProfileController.Instance.ProfileChanged -= OnLocationProfileSaved;
      LocationProfileController.Instance.ProfileDeleted -= Instance_ProfileDeleted;
      LocationProfileController.Instance.LocationDeActivated -= Instance_LocationDeActivated;
      LocationProfileController.Instance.LocationActivated -= Instance_LocationActivated;

      TechnologyProfileController.Instance.ProfileChanged -= OnTechnologyProfileSaved;
      TechnologyProfileController.Instance.ProfileDeleted -= Instance_ProfileDeleted;
      TechnologyProfileController.Instance.TechnologyConnected -= Instance_TechnologyConnected;
      TechnologyProfileController.Instance.TechnologyDisconnected -= Instance_TechnologyDisconnected;
      TechnologyProfileController.Instance.WANConnectPromptEvent -= Instance_WANConnectPromptEvent;
      TechnologyProfileController.Instance.WwanProfileCreatedBySMManager -= Instance_WwanProfileCreatedBySMManager;
      TechnologyProfileController.Instance.MultiplyDefaultProfilesCreated -= Instance_MultiplyDefaultProfilesCreated;

      WwanDeviceController wwanController = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
      if (wwanController != null)
      {
        wwanController.DeviceStateChanged -= wwan_DeviceStateChanged;
        wwanController.PowerProperties.PowerStateChanged -= PowerProperties_PowerStateChanged;
      }
    }

    void Instance_WwanProfileCreatedBySMManager(object sender, GenericEventArgs<WwanTechnologyProfile[]> e)
    {
      // The list is rebuilt before forwarding, so listeners that read it see the new WWAN items.
      InvalidateProfiles();
      if (null != _wwanProfileCreatedBySMManager)
        _wwanProfileCreatedBySMManager(this, e);
    }

    void Instance_MultiplyDefaultProfilesCreated()
    {
      // Copying the delegate to a local keeps the null check and the call on the same value.
      Action handler = _multiplyDefaultProfilesCreatedBySMManager;
      if (handler != null)
        handler(null);
    }

    #endregion // Subscribe/Unscribe for Events

    #region Change Profile's State Methods

    private bool ChangeProfileActiveState(ProfileItem targetProfileItem, ProfileStateCommand command)
    {
      // A null item or one no longer in _items is traced and refused. The membership check runs
      // under the read lock, which is released before the command runs.
      if (targetProfileItem == null)
      {
        TraceError("Null value was passed to ChangeProfileActiveState() method by targetProfileItem parameter.");
        return false;
      }

      _managerLock.EnterReadLock();
      try
      {
        if (!_items.Contains(targetProfileItem))
        {
          TraceError("ProfileItem object instance, that was passed to ChangeProfileActiveState() method by targetProfileItem parameter, wasn't found in _items list.\n" +
                    "Maybe ProfileItem was previously Deleted. Check UI code!!!");
          return false;
        }
      }
      finally
      {
        _managerLock.ExitReadLock();
      }
      return ChangeProfileItemState(targetProfileItem, command);
    }

    private bool ChangeProfileActiveState(string profileID, ProfileStateCommand command)
    {
      // Every call through an ID writes the full item list to the trace at Warning level before
      // the lookup.
      string message = string.Format("ChangeProfileActiveState() for ProfileID: {0}\n" +
          "\tCurrent Profile Items List (Technologies only):",
          (string.IsNullOrEmpty(profileID)) ? "<ID IS NULL OR EMPTY>" : profileID);
      _managerLock.EnterReadLock();
      try
      {
          foreach (ProfileItem pi in _items)
          {
            message += ("\n\t\t" + pi);
          }
        }
      finally
      {
        _managerLock.ExitReadLock();
      }
      message += "\n";
      TraceError(message);

      return ChangeProfileActiveState(this[profileID], command);
    }

    private bool Lock(ProfileItem targetProfileItem, bool lockState)
    {
      // Returns true only when every save succeeded. A null item or one no longer listed returns
      // false.
      bool bRet = true;
      if (targetProfileItem == null)
        {
        SMTraceUtility.Trace(LogMessageCategories.Error, "Uninitialized ProfileItem.");
        return false;
        }

      _managerLock.EnterReadLock();
      try
        {
        if (!_items.Contains(targetProfileItem))
          {
          SMTraceUtility.Trace(LogMessageCategories.Error, "Cannot find ProfileItem. It may have been deleted.");
          return false;
          }
        }
      finally
        {
        _managerLock.ExitReadLock();
        }

      if (bRet)
        {
        // A Location item locks or unlocks each of its technology profiles first, and its own flag
        // is saved only if all of them succeeded. Items locked before a failure keep their new
        // state. Gps falls through every case, so it returns true with nothing changed.
        switch (targetProfileItem.Group)
          {
          case ProfileGroup.Location:
            {
              var prof = (LocationProfile)targetProfileItem.Profile;
              foreach (string technologyId in prof.TechnologyProfiles)
              {
                ProfileItem tech = this[technologyId];
                if (tech != null)
                {
                  if (tech.Group == ProfileGroup.Location)
                  {
                    SMTraceUtility.Trace(LogMessageCategories.Error, "Expecting Technology Profile Group.");
                  }
                  bRet &= Lock(tech, lockState);
                }
                else
                {
                  SMTraceUtility.Trace(LogMessageCategories.Error, "Cannot find Technology Profile with ID: " + technologyId);
                }
              }

              if (bRet)
              {
                // On a failed save the in-memory flag is restored, so the object matches what the
                // controller holds.
                bool oldLockState = prof.Lock;
                prof.Lock = lockState;
                if (!LocationProfileController.Instance.SetProfile(prof))
                {
                  prof.Lock = oldLockState;
                  bRet = false;
                }
              }
            }
            break;

          case ProfileGroup.Wlan:
          case ProfileGroup.Wwan:
          case ProfileGroup.Wan:
            {
              // The flag is set on the shared profile object and saved. On failure it is restored;
              // on success the wrapper and ProfilePropertiesChanged listeners are updated at once.
              var prof = (TechnologyProfile)targetProfileItem.Profile;
              bool oldLockState = prof.Lock;
              prof.Lock = lockState;

              if (!TechnologyProfileController.Instance.SetProfile(prof))
                {
                prof.Lock = oldLockState;
                bRet = false;
                }
              else
                {
                targetProfileItem.InvokePropertiesChanged(prof);
                if (_profilePropertiesChanged != null)
                  {
                  _profilePropertiesChanged(targetProfileItem);
                }
                }
              }
              break;
            }
        }

      return bRet;
    }
    #endregion // Change Profile's State Methods
  }
}
