// Stand-in for the connection-manager service (see ServiceHost.cs): technology and location profiles,
// the active profiles and the configurations order, kept as the client sends them; activating a
// location tells the clients with an ActivateLocation notification.
using System.Collections.Generic;
using PelsaTor.Presentation;

namespace PelsaTor.ServiceStandIn
{
    public partial class ServiceState
    {
        private bool ProcessProfiles(SMApplicationMessage request, string key, ParamClass param, List<ParamClass> reply,
            List<SMApplicationMessage> notifications, out int code)
        {
            code = Ok;
            switch (request.TypeId)
            {
                case "GetTechnologyProfileList":
                    TechnologyProfiles.ForEach(p => reply.Add((ParamClass)p.Clone()));
                    return true;
                case "GetLocationProfileList":
                    LocationProfiles.ForEach(p => reply.Add((ParamClass)p.Clone()));
                    return true;
                case "SetTechnologyProfile":
                case "UpdateQuickweb":
                    code = Store(TechnologyProfiles, param as TechnologyProfile, p => p.ID);
                    if (code == Ok && !Order.SortedList.Contains(((TechnologyProfile)param).ID))
                        Order.SortedList.Add(((TechnologyProfile)param).ID);
                    return true;
                case "SetLocationProfile":
                    code = Store(LocationProfiles, param as LocationProfile, p => p.ID);
                    return true;
                case "DeleteTechnologyProfile":
                    if (States[PelsaTor.Common.TechnologyType.wwan].State == PhysicalState.STATE_CONNECTED && ActiveTechnologyProfiles.ProfileNames.Contains(key))
                        code = Failed;
                    else
                        code = TechnologyProfiles.RemoveAll(p => p.ID == key) > 0 ? Ok : Failed;
                    Order.SortedList.Remove(key);
                    ActiveTechnologyProfiles.ProfileNames.Remove(key);
                    return true;
                case "DeleteLocationProfile":
                    code = key != "_default_" && LocationProfiles.RemoveAll(p => p.ID == key) > 0 ? Ok : Failed;
                    ActiveLocationProfiles.ProfileNames.Remove(key);
                    return true;
                case "GetActiveTechnologyProfiles":
                    reply.Add((ParamClass)ActiveTechnologyProfiles.Clone());
                    return true;
                case "GetActiveLocationProfiles":
                    reply.Add((ParamClass)ActiveLocationProfiles.Clone());
                    return true;
                case "ConnectLocationProfile":
                    if (LocationProfiles.Find(p => p.ID == key) == null)
                        code = Failed;
                    else
                    {
                        ActiveLocationProfiles = new ActiveProfileList { ProfileNames = { key } };
                        notifications.Add(Notification("ActivateLocation", null, new ActivateLocationEvent { LocationID = key }));
                    }
                    return true;
                case "DisconnectLocationProfile":
                    code = ActiveLocationProfiles.ProfileNames.Remove(key) ? Ok : Failed;
                    return true;
                case "GetConfigurationsOrder":
                    reply.Add((ParamClass)Order.Clone());
                    return true;
                case "ModifyConfigurationsOrder":
                    if (param is ProfileOrder)
                        Order = (ProfileOrder)param.Clone();
                    else
                        code = Failed;
                    return true;
            }
            return false;
        }

        // Adds a profile or replaces the one with its ID.
        private static int Store<T>(List<T> list, T profile, System.Func<T, string> id) where T : ParamClass
        {
            if (profile == null || string.IsNullOrEmpty(id(profile)))
                return Failed;
            int index = list.FindIndex(p => id(p) == id(profile));
            if (index < 0)
                list.Add((T)profile.Clone());
            else
                list[index] = (T)profile.Clone();
            return Ok;
        }
    }
}
