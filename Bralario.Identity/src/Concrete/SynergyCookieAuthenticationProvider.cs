/*
 * Adds the signed-in user's profile data to the identity stored in the authentication cookie, and
 * reads that data back later. ResponseSignIn looks the user up through a SynergyUserManager over a
 * new SynergyDbContext and adds profile, login-provider and version claims before handing off to
 * the base provider. The static helpers work on a ClaimsIdentity taken from such a cookie. Two
 * compare its stored code and database version claims with the current values, and
 * GetSynergyIdentityFromCookie turns its claims back into a SynergyIdentity without a database
 * query.
 */
using Microsoft.Owin.Security.Cookies;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using Microsoft.AspNet.Identity;
using System.Security.Principal;

namespace Bralario.Identity.Concrete
{
    public class SynergyCookieAuthenticationProvider : CookieAuthenticationProvider
    {
        /// <summary>
        /// ResponseSignIn writes with these claim types and GetSynergyIdentityFromCookie reads with
        /// them. If one is renamed, cookies issued before the change lose that claim, and the
        /// int.Parse or bool.Parse calls below throw on the missing value.
        /// </summary>
        private const string USERTIMEZONE_CLAIM_TYPE = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/timezoneId";
        private const string PROFILEID_CLAIM_TYPE = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/profileId";
        private const string CULTUREID_CLAIM_TYPE = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/cultureId";
        private const string EMAIL_CLAIM_TYPE = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/email";
        private const string FIRSTNAME_CLAIM_TYPE = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/firstname";
        private const string LASTNAME_CLAIM_TYPE = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/lastname";
        private const string IMAGE_OPTION_CLAIM_TYPE = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/imageoption";
        private const string USECENT_CLAIM_TYPE = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/usecent";
        private const string USEFLOATTIME_CLAIM_TYPE = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/useftime";
        private const string LOGINPROVIDER_CLAIM_TYPE = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/loginprovider";
        private const string SVERSION_CLAIM_TYPE = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/sversion";
        private const string DATABASEVERSION_CLAIM_TYPE = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/dversion";
        private const string ACCOUNT_LOGIN_ROUTE = "account/login";
        /// <summary>
        /// CheckValidCookieVersion compares against this value, so changing it makes every cookie
        /// issued earlier fail that check.
        /// </summary>
        private const string SVERSION = "1.3.2";

        /// <summary>
        /// If the user is not found, no claims are added here, but the base sign-in still runs.
        /// </summary>
        public override void ResponseSignIn(CookieResponseSignInContext context)
        {
            using (var authUserDbContext = new SynergyDbContext())
            {
                ISynergyUserManager authUserManager = new SynergyUserManager(authUserDbContext);
                //get the full user object from the database
                SynergyIdentity user = authUserManager.GetUser(context.Identity.GetUserId());
                //add claims based on this user so I don't have to do another query later on.
                if (user != null)
                {


                    // Claim values may not be null, so every nullable field gets a fallback: the
                    // default country's timezone here, "" for the string fields below.
                    string userTimezoneId = user.TimezoneId ?? WellKnownData.DefaultCountry.TimezoneId;
                    context.Identity.AddClaim(new Claim(USERTIMEZONE_CLAIM_TYPE, userTimezoneId));
                    context.Identity.AddClaim(new Claim(PROFILEID_CLAIM_TYPE, user.ProfileId.ToString()));
                    context.Identity.AddClaim(new Claim(CULTUREID_CLAIM_TYPE, user.CultureId ?? ""));
                    context.Identity.AddClaim(new Claim(EMAIL_CLAIM_TYPE, user.Email ?? ""));
                    context.Identity.AddClaim(new Claim(FIRSTNAME_CLAIM_TYPE, user.FirstName ?? ""));
                    context.Identity.AddClaim(new Claim(LASTNAME_CLAIM_TYPE, user.LastName ?? ""));
                    // A null ImageOption is stored as "0", which int.Parse in
                    // GetSynergyIdentityFromCookie reads back as 0.
                    context.Identity.AddClaim(new Claim(IMAGE_OPTION_CLAIM_TYPE, user.ImageOption.GetValueOrDefault().ToString()));
                    // bool.ToString gives "True" or "False", the forms that bool.Parse accepts on
                    // the way back.
                    context.Identity.AddClaim(new Claim(USECENT_CLAIM_TYPE, user.UseCent.ToString()));
                    context.Identity.AddClaim(new Claim(USEFLOATTIME_CLAIM_TYPE, user.UseFloatTime.ToString()));

                    if (context.Request != null && context.Request.Path != null && context.Request.Cookies != null)  //If there is none it is MAUI token auth. 
                    {
                        //the reason I use  path is that when the cookie login path and username and password are submitted. the user is not yet authenticated and therefore the HttpContext.Session can not be used behind give us a null reference exception
                        //So iA have the claim set to "" to indicate to the ClssProfileHelper not to try and go get the SymetricAccountId from session data. 
                        if (context.Request.Path.ToString().ToLower().Contains(ACCOUNT_LOGIN_ROUTE))
                        {
                            context.Identity.AddClaim(new Claim(LOGINPROVIDER_CLAIM_TYPE, ""));
                        }
                        else
                        {
                            // Outside the login route, the provider is chosen by whether the OWIN
                            // environment holds the STS key. For example, a request that carries
                            // the key gets the AD provider value, and one without it gets "other".
                            if (context.OwinContext != null && context.OwinContext.Environment != null && context.OwinContext.Environment.Keys.Contains(WellKnownConstants.STS_KEY))
                            {
                                context.Identity.AddClaim(new Claim(LOGINPROVIDER_CLAIM_TYPE, WellKnownConstants.AD_LOGIN_PROVIDER));
                            }
                            else
                            {
                                context.Identity.AddClaim(new Claim(LOGINPROVIDER_CLAIM_TYPE, "other"));
                            }

                        }
                    }
                    else
                    {
                        // With no request, path or cookies, the provider claim is "" just as on
                        // the login route.
                        context.Identity.AddClaim(new Claim(LOGINPROVIDER_CLAIM_TYPE, ""));
                    }
                    //I want the users not to be logged out if the code changes as I release versions so put the version in the claim and every time it renews it will pickup the change.
                    context.Identity.AddClaim(new Claim(SVERSION_CLAIM_TYPE, SVERSION));
                    // CheckValidDataversion later compares this claim with the same config value.
                    context.Identity.AddClaim(new Claim(DATABASEVERSION_CLAIM_TYPE, WellKnownConfig.DatabaseVersion));
                }

                // This runs inside the using block, so the database context is disposed only after
                // the base sign-in completes.
                base.ResponseSignIn(context);
            }
        }

        /// <summary>
        /// FindFirstValue returns null when the claim is absent, so a cookie without the version
        /// claim returns false.
        /// </summary>
        public static bool CheckValidCookieVersion(ClaimsIdentity id)
        {
            string cookieSversion = id.FindFirstValue(SVERSION_CLAIM_TYPE);
            if (cookieSversion == SVERSION)
            {
                return true;
            }
            return false;
        }

        public static bool CheckValidDataversion(ClaimsIdentity id)
        {
            string cookieSDataversion = id.FindFirstValue(DATABASEVERSION_CLAIM_TYPE);
            if (cookieSDataversion == WellKnownConfig.DatabaseVersion)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// UserId and UserName come from the standard NameIdentifier and Name claims, which are not
        /// added in ResponseSignIn. Claims written as "" come back as "", not null.
        /// </summary>
        public static SynergyIdentity GetSynergyIdentityFromCookie(ClaimsIdentity id)
        {
            SynergyIdentity m = new SynergyIdentity();

            var profileId = id.FindFirstValue(PROFILEID_CLAIM_TYPE);
            // This throws if the profile claim is missing, as it is when ResponseSignIn found no
            // user. The numeric and boolean parses below behave the same way.
            m.ProfileId = int.Parse(profileId);
            m.UserId = id.FindFirstValue(ClaimTypes.NameIdentifier);
            m.UserName = id.FindFirstValue(ClaimTypes.Name);
            m.Email = id.FindFirstValue(EMAIL_CLAIM_TYPE);
            m.FirstName = id.FindFirstValue(FIRSTNAME_CLAIM_TYPE);
            m.LastName = id.FindFirstValue(LASTNAME_CLAIM_TYPE);
            m.TimezoneId = id.FindFirstValue(USERTIMEZONE_CLAIM_TYPE);
            m.CultureId = id.FindFirstValue(CULTUREID_CLAIM_TYPE);
            m.LoginProvider = id.FindFirstValue(LOGINPROVIDER_CLAIM_TYPE);
            m.ImageOption = int.Parse(id.FindFirstValue(IMAGE_OPTION_CLAIM_TYPE));
            m.UseCent = bool.Parse(id.FindFirstValue(USECENT_CLAIM_TYPE));
            m.UseFloatTime = bool.Parse(id.FindFirstValue(USEFLOATTIME_CLAIM_TYPE));
            return m;
        }
    }

}
