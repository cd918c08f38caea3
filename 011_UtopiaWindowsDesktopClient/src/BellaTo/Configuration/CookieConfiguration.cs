/*
 * Defines a fixed list of macOS HTTP cookies, one for each host domain, all built from
 * System.Net.Cookie objects that share the same name. The list is built once when the class is
 * first used, and nothing in this class changes it.
 */
using System.Collections.Generic;
using Foundation;

namespace BellaTo.Configuration
{
	public static class CookieConfiguration
	{
		/// <summary>
		/// Twelve entries, one per domain. The array is exposed as IReadOnlyList, so callers that
		/// go through this field's type can read entries but not add or replace them.
		/// </summary>
		public static readonly IReadOnlyList<NSHttpCookie> REQUIRED_COOKIES = new NSHttpCookie[] {
			new NSHttpCookie(new System.Net.Cookie
			{
				Domain = "app.docusign.com",
				Name = "blank",
				Value = ""
			}),
			new NSHttpCookie(new System.Net.Cookie
			{
				Domain = "www.docusign.net",
				Name = "blank",
				Value = ""
			}),
			new NSHttpCookie(new System.Net.Cookie
			{
				Domain = "www.utopia.revverdocs.com",
				Name = "blank",
				Value = ""
			}),
			new NSHttpCookie(new System.Net.Cookie
			{
				Domain = "www.app.revverdocs.com",
				Name = "blank",
				Value = ""
			}),
			new NSHttpCookie(new System.Net.Cookie
			{
				Domain =  "www.utopia-staging.revverdocs.com",
				Name = "blank",
				Value = ""
			}),
			new NSHttpCookie(new System.Net.Cookie
			{
				Domain =  "www.staging.revverdocs.com",
				Name = "blank",
				Value = ""
			}),
			new NSHttpCookie(new System.Net.Cookie
			{
				Domain =  "www.utopia-uk.revverdocs.com",
				Name = "blank",
				Value = ""
			}),
			new NSHttpCookie(new System.Net.Cookie
			{
				Domain = "www.uk.revverdocs.com",
				Name = "blank",
				Value = ""
			}),
			new NSHttpCookie(new System.Net.Cookie
			{
				Domain = "www.utopia-ca.revverdocs.com",
				Name = "blank",
				Value = ""
			}),
			new NSHttpCookie(new System.Net.Cookie
			{
				Domain = "www.ca.revverdocs.com",
				Name = "blank",
				Value = ""
			}),
			new NSHttpCookie(new System.Net.Cookie
			{
				Domain =  "www.utopia-gov.revverdocs.com",
				Name = "blank",
				Value = ""
			}),
			new NSHttpCookie(new System.Net.Cookie
			{
				Domain =  "www.gov.revverdocs.com",
				Name = "blank",
				Value = ""
			})
		};
	}
}
