/*
 * Maps the Pages enum to the page-name strings that PageManager uses as keys, so callers can open
 * or fetch pages by enum. Start forces a garbage collection, starts background music track 0 and
 * opens the main page.
 */
using UnityEngine;
using System;

public class MainMenuPageManager : PageManager
{
	public enum Pages
	{
		MainMenuPage,
		SettingsPage,
		CharacterPage,
		PrimaryWeaponPage,
		SecondaryWeaponPage,
		BattlePage,
		SocialPage,
		IAP_Page,
		Loot_Page
	}

	/// <summary>
	/// These names are the keys looked up in allPages. PrimaryWeaponPage and SecondaryWeaponPage
	/// share the same string, so both enum values reach the same page.
	/// </summary>
	public static string MainMenuPage = "Main Page";
	public static string SettingsPage = "Settings Page";
	public static string CharacterPage = "Character Selection Page";
	public static string PrimaryWeaponPage = "Weapon Selection Page";
	public static string SecondaryWeaponPage = "Weapon Selection Page";
	public static string BattlePage = "Battle Page";
	public static string Social_Page = "Social Page";
	public static string IAP_Page = "IAP Page";
	public static string Loot_Page = "Loot Page";

	protected override void SingletonAwake()
	{
		base.SingletonAwake();
	}

	void Start () 
	{
		GC.Collect();
		SoundManager.Play_BG_Music(0);
		
		OpenPage(Pages.MainMenuPage);
	}

    public void OpenPage(Pages pages)
    {
		// A one-argument call binds here rather than to the bool overload, because C# prefers the
		// candidate that needs no default arguments. Both paths open with index 0.
		OpenPage(pages, 0);
    }

	public void OpenPage(Pages pages, bool force = false) //overloading
    {
		OpenPage(pages, 0, force);
    }

	public void OpenPage(Pages pages, int index, bool force = false)
    {
		string pageName = string.Empty;
		// Enum values not listed fall back to the main page name.
		switch(pages)
		{
			case Pages.MainMenuPage:
				pageName = MainMenuPage;
				break;
			case Pages.SettingsPage:
				pageName = SettingsPage;
				break;
			case Pages.CharacterPage:
				pageName = CharacterPage;
				break;
			case Pages.PrimaryWeaponPage:
				pageName = PrimaryWeaponPage;
				break;
			case Pages.SecondaryWeaponPage:
				pageName = SecondaryWeaponPage;
				break;
			case Pages.BattlePage:
				pageName = BattlePage;
				break;
			case Pages.SocialPage:
				pageName = Social_Page;
				break;
			case Pages.IAP_Page:
				pageName = IAP_Page;
				break;
			case Pages.Loot_Page:
				pageName = Loot_Page;
				break;
			default:
				pageName = MainMenuPage;
				break;
		}
		OpenPage(pageName, index, force);
    }

	/// <summary>
	/// Uses the same mapping as OpenPage but returns the page object. Callers such as MainPage can
	/// then cast it to its concrete type and configure it before opening.
	/// </summary>
	public Page GetPage(Pages pages)
	{
		string pageName = string.Empty;
		switch(pages)
		{
			case Pages.MainMenuPage:
				pageName = MainMenuPage;
				break;
			case Pages.SettingsPage:
				pageName = SettingsPage;
				break;
			case Pages.CharacterPage:
				pageName = CharacterPage;
				break;
			case Pages.PrimaryWeaponPage:
				pageName = PrimaryWeaponPage;
				break;
			case Pages.SecondaryWeaponPage:
				pageName = SecondaryWeaponPage;
				break;
			case Pages.BattlePage:
				pageName = BattlePage;
				break;
			case Pages.SocialPage:
				pageName = Social_Page;
				break;
			case Pages.IAP_Page:
				pageName = IAP_Page;
				break;
			case Pages.Loot_Page:
				pageName = Loot_Page;
				break;
			default:
				pageName = MainMenuPage;
				break;
		}
		return allPages[pageName];
	}
}
