/*
 * Handles admin broadcasts. Create serialises a Broadcast to JSON and puts it on the admin
 * broadcast queue, and Process dequeues from that queue. GetTargetItems returns a static list of
 * three target groups built once on first use. Their values 1, 2 and 3 line up with the target ids
 * that GetUsers branches on. GetTypeItems turns every TimelineTemplate value into a list item for
 * selection lists.
 */
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Common.Abstract;
using Bralario.Data.Abstract;
using Bralario.Identity.Concrete;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;


namespace Bralario.Business.Admin.Concrete
{
    public class BroadcastService : IBroadcastService
    {

        #region Private Variables

        private IAdminQueueContext _queue;
        private IPracticeTableContext _table;

        private IPracticeDbContext _db;
        private INotificationService _notification;

        private IUserIdentityService _user;

        /// <summary>
        /// Static cache shared by every instance. It is filled lazily by the targetItems property.
        /// </summary>
        private static List<ListItem> _targetItems;

        #endregion


        #region Constructors

        public BroadcastService(IPracticeDbContext db, IAdminQueueContext queue, IPracticeTableContext table, INotificationService notification)
        {
            _db = db;
            _queue = queue;
            _table = table;
            // The identity service is created here rather than passed in, so each BroadcastService
            // gets its own instance.
            _user = new UserIdentityService();
            _notification = notification;
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// get broadcasts
        /// </summary>
        /// <returns></returns>
        public IList<Broadcast> GetBroadcasts(BroadcastCriteria criteria)
        {
            return new List<Broadcast>();
        }

        /// <summary>
        /// get target items
        /// </summary>
        /// <returns></returns>
        public IList<ListItem> GetTargetItems()
        {
            return targetItems;
        }

        /// <summary>
        /// get list of timeline notifications
        /// </summary>
        /// <returns></returns>
        public IList<ListItem> GetTypeItems()
        {
            List<ListItem> item = new List<ListItem>();
            foreach (TimelineTemplate template in Enum.GetValues(typeof(TimelineTemplate)))
            {
                // Value holds the enum's integer and Text its declared name, so the list follows
                // the enum's declaration order.
                item.Add(new ListItem() { Value = (Int32)template, Text = Enum.GetName(typeof(TimelineTemplate), template) });
            }
            return item;
        }

        /// <summary>
        /// notify users
        /// </summary>
        public void Create(Broadcast item)
        {
            // put on queue
            String msg = JsonConvert.SerializeObject(item);
            // The whole Broadcast goes onto the queue as a single JSON string message.
            _queue.Broadcast.QueueMessage(msg);
        }

        /// <summary>
        /// process the broadcast queue
        /// </summary>
        public void Process()
        {
            // The callback returns true for whatever message it is handed, without reading it.
            _queue.Broadcast.DequeueMessage((m) => { return true; });
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Maps a target id to user names. An id of 1 gives every user name from the identity
        /// service. An id of 2 gives contacts whose security level is admin, excluding the
        /// "||NOPROFILE" user name. Any other id, including 3, gives an empty list.
        /// </summary>
        private List<String> GetUsers(Int64 targetId)
        {
            List<String> items;

            if (targetId == 1)
            {
                // all users
                items = _user.GetAllUsers().Select(x => x.UserName).ToList();
            }
            else if (targetId == 2)
            {
                // admins
                items = _db.Contacts.Where(p => p.SecurityLevel.IsAdmin == true && p.UserName != "||NOPROFILE").Select(x => x.UserName).ToList();
            }
            else
            {
                // system admins
                items = new List<String>();
            }

            return items;
        }

        #endregion


        #region Private Static Properties

        private static List<ListItem> targetItems
        {
            get
            {
                // The first read builds the list; later reads return the same list object.
                if (_targetItems == null)
                {
                    _targetItems = new List<ListItem>
                    {
                        new ListItem() { Value = 1, Text = "All" },
                        new ListItem() { Value = 2, Text = "Admins" },
                        new ListItem() { Value = 3, Text = "System Admins" },
                    };
                }
                return _targetItems;
            }
        }

        #endregion

    }

}
