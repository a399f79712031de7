/*
 * Loads every icon listed in the bulk icon table into a shared 16x16 image list, keyed by icon id,
 * and collects the distinct categories once, when the class is first used. Per-event choices live
 * in the event icons table. SetNodeIcons copies them onto tree nodes, and the Get methods turn an
 * event or icon id into an image-list key or a newly loaded icon. SetEventIcon edits a row and
 * saves the icon file. Icon paths are always IconsDir + category + "\" + display name + ".ico".
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using BetfairAPI.Betfair.Sports.Global;
using DB_To_XML_Converter;
using FenleVio.Controls;

namespace FenleVio.CoreDataTypes
{
  public class IconManager
  {
    public const int DEFAULT_ICON_ID = 41;
	public const int LOADING_ICON_ID = 42;
    public static readonly EventIconsTable m_event_icons_table = Options.ApplicationOptionsManager.IconFile.EventIconsTable;
    private static readonly IconTable m_iconsTable = Options.ApplicationOptionsManager.BulkFile.IconTable;
    public static readonly SortedList m_iconCategories = new SortedList();
    public static readonly ImageList m_ImageList = new ImageList();

    static IconManager()
    {
      // If an icon file fails to load, its exception is swallowed and that icon is skipped. Its
      // category is then added only if another icon of that category loads.
      foreach (IconData icon in m_iconsTable.Rows)
      {
        try
        {
          m_ImageList.Images.Add(
            icon.Id.ToString(),
            new System.Drawing.Icon(frmMain.IconsDir + icon.Category + "\\" + icon.DisplayName + ".ico", new Size(16, 16))
          );
          // SortedList.Add throws on a duplicate key, so this check keeps each category listed
          // once.
          if (!m_iconCategories.Contains(icon.Category))
          {
            m_iconCategories.Add(icon.Category, icon.Category);
          }
        }
        catch(Exception e)
        {
          e.ToString();
        }
      }
    }

    public static void SetNodeIcons(EventsTreeNode node)
    {
      // Nodes whose text matches Coupons get icon 126, but a matching event icon row found below
      // overwrites it.
      if(
        node.Text.Contains("Coupons")||
        node.Text == TranslationManager.Translate("Soccer Coupon Category", "Coupons") ||
        node.Text == TranslationManager.Translate("Soccer Coupon Category", "Coupons").ToLower()
      )
      {
        node.iconID = 126;
      }
      // Only EventTypeNode and EventNode are looked up, by the id held in their Tag. Any other
      // node keeps its current icons.
      EventIconsData eventIcon = null;
      if(node is EventTypeNode)
      {
        eventIcon = m_event_icons_table.FindByEventId(((EventType)node.Tag).id);
      }   
      if(node is EventNode)
      {
        eventIcon = m_event_icons_table.FindByEventId(((BFEvent)node.Tag).eventId);
      }      
      if(eventIcon!=null)
      {
        node.iconID = eventIcon.Icon;
        // In a row, 0 means unset, so only set child defaults are copied. A row with Icon 0 gives
        // the node DEFAULT_ICON_ID. Example: Icon=0 and Default1stChildIcon=7 give iconID=41 and
        // Icon_D1_ID=7.
        if(eventIcon.Default1stChildIcon!=0)
        {
          node.Icon_D1_ID = eventIcon.Default1stChildIcon;
        }
        if(eventIcon.Default2ndChildIcon!=0)
        {
          node.Icon_D2_ID = eventIcon.Default2ndChildIcon;
        }
        if(eventIcon.Default3rdChildIcon!=0)
        {
          node.Icon_D3_ID = eventIcon.Default3rdChildIcon;
        }
        if(node.iconID==0)
        {
          node.iconID = DEFAULT_ICON_ID;
        }
      }
    }

    /// <summary>
    /// Returns null if the event has no row or its icon id is not in the icon table. Each call
    /// loads a new Icon from disk.
    /// </summary>
    public static System.Drawing.Icon GetIconByEventId(long event_id)
    {
      EventIconsData eventIcon = m_event_icons_table.FindByEventId(event_id);
      if(eventIcon==null)
      {
        return null;
      }
      IconData iconData = m_iconsTable.FindById(eventIcon.Icon);
      if(iconData!=null)
      {
        return new System.Drawing.Icon(
          frmMain.IconsDir + iconData.Category + "\\" + iconData.DisplayName + ".ico",
          new Size(16, 16)
        );
      }
      return null;
    }

    /// <summary>
    /// Same lookup as GetIconByEventId, but returns the id, which is the image-list key. Falls back
    /// to 41 instead of null.
    /// </summary>
    public static int GetImakeKeyByEventId(long event_id)
    {
      EventIconsData eventIcon = m_event_icons_table.FindByEventId(event_id);
      if(eventIcon==null)
      {
        return DEFAULT_ICON_ID;
      }
      IconData iconData = m_iconsTable.FindById(eventIcon.Icon);
      if(iconData!=null)
      {
        return iconData.Id;
      }
      return DEFAULT_ICON_ID;
    }

    /// <summary>
    /// Maps display name to id for one category. Add throws if two icons in that category share a
    /// display name.
    /// </summary>
    public static SortedList GetIconList(string Category)
    {
      SortedList names = new SortedList();
      foreach (IconData icon in m_iconsTable.Rows)
      {
        if(icon.Category == Category)
        {
          names.Add(icon.DisplayName, icon.Id);
        }
      }
      return names;
    }
	/// <summary>
	/// Picks which field of an event's row SetEventIcon writes.
	/// </summary>
	public enum IconCategoryTypes
	{
		Set_Icon,
		Set_L1_Default_Icon,
		Set_L2_Default_Icon,
		Set_L3_Default_Icon,
	}

    // Icons the code names rather than numbers, by their id in the icon table. Names with no id
    // of their own in the table show the default icon.
    public enum Icon { horse = DEFAULT_ICON_ID, greyhound = DEFAULT_ICON_ID, awardic = DEFAULT_ICON_ID }
    // The grid windows' icon, as FloatingMarketControlForm and GridStackForm use it.
    public static class IconType { public const int Icon_grids = 172; }
    // Market node icons as MarketSummaryNode sets them (one winner, more than one winner) and
    // the coupons icon of SetNodeIcons.
    public enum IconTypes { Matched = 35, Both = 33, HorseTheRuns = 126 }
    public static class TALLALORIcons { public const int Keyboard = DEFAULT_ICON_ID; }

    /// <summary>
    /// Creates an all-zero row if the event has none, then writes one field. The row is removed
    /// once all four fields are 0, so passing 0 clears a setting. The icon file is saved to
    /// SettingsDir on every call.
    /// </summary>
    public static void SetEventIcon(long event_id, int icon_id, IconCategoryTypes type)
    {
      EventIconsData eventIcon = m_event_icons_table.FindByEventId(event_id);
      if(eventIcon==null)
      {
        eventIcon = new EventIconsData();
        eventIcon.EventId = event_id;
        m_event_icons_table.Rows.Add(eventIcon);
        eventIcon.Default1stChildIcon = eventIcon.Default2ndChildIcon = eventIcon.Default3rdChildIcon = eventIcon.Icon = 0;
      }
      if (type == IconCategoryTypes.Set_Icon)
      {
        eventIcon.Icon = icon_id;
      }

      if (type == IconCategoryTypes.Set_L1_Default_Icon)
      {
        eventIcon.Default1stChildIcon = icon_id;
      }

      if (type == IconCategoryTypes.Set_L2_Default_Icon)
      {
        eventIcon.Default2ndChildIcon = icon_id;
      }
      if(type == IconCategoryTypes.Set_L3_Default_Icon)
      {
        eventIcon.Default3rdChildIcon = icon_id;
      }

      if(eventIcon.Icon==0 && eventIcon.Default1stChildIcon == 0 && eventIcon.Default2ndChildIcon == 0 && eventIcon.Default3rdChildIcon == 0)
      {
        m_event_icons_table.Rows.Remove(eventIcon);
      }
      Options.ApplicationOptionsManager.IconFile.Save(frmMain.SettingsDir);
    }

    /// <summary>
    /// Returns null when the id is not in the icon table; otherwise loads a new 16x16 Icon from
    /// disk.
    /// </summary>
    public static System.Drawing.Icon GetIcon(int IconId)
    {
      IconData icon = m_iconsTable.FindById(IconId);
      if(icon!=null)
      {
        return new System.Drawing.Icon(
          frmMain.IconsDir + icon.Category + "\\" + icon.DisplayName + ".ico",
          new Size(16, 16)
        );
      }
      return null;
    }
  }
}
