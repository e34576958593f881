/*
 * Base class for services that act for the signed-in user: the constructor keeps the given
 * ICurrentUser and copies it onto every IContext passed, so the service and its contexts all see
 * the same user.
 */
using System.Security.Claims;
using Bralario.Infrastructure.Abstract;
using System.Security.Principal;


namespace Bralario.Infrastructure.Concrete
{
    public class BaseService
    {
        protected string UserName
        {
            get
            {
                return CurrentUser.UserName;
            }
        }

        protected ICurrentUser CurrentUser { get; private set; }

        public BaseService(ICurrentUser currentUser, params IContext[] contexts)
        {
            CurrentUser = currentUser;

            // With no contexts passed, params gives an empty array and nothing is assigned.
            foreach (var ctx in contexts)
            {
                ctx.CurrentUser = currentUser;
            }
        }
    }
}
