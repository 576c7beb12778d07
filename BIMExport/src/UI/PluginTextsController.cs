/*
 * Keeps a display name for each message category plus an application name. Field initialisation
 * fills in default names, then the constructor lets a subclass replace them and checks that every
 * defined category has a name, so getMessageCategoryName succeeds for any defined value.
 */
using BIMExport.Logging;
using System;
using System.Collections.Generic;

namespace BIMExport.UI {
  public abstract class PluginTextsController {
    private string m_appName;

    protected abstract void setMessageCategoryNames();

    private readonly Dictionary<MessageCategory, string> m_messageCategoryMap = new Dictionary<MessageCategory, string>() {
      { MessageCategory.BoundaryConditions, "Boundary conditions" },
      { MessageCategory.ExportSummary, "Export summary" },
      { MessageCategory.LineMembers, "Analytical members" },
      { MessageCategory.Loads, "Loads" },
      { MessageCategory.Materials, "Materials" },
      { MessageCategory.RigidLinks, "Analytical links" },
      { MessageCategory.Sections, "Sections" },
      { MessageCategory.SurfaceMembers, "Analytical panels" },
      { MessageCategory.Undefined, "Undefined" }
    };

    /// <summary>
    /// The map initialiser has already run, so the override sees the default names, but the
    /// subclass's own constructor body has not yet run.
    /// </summary>
    protected PluginTextsController(string applicationName) {
      m_appName = applicationName;

      setMessageCategoryNames();
      validateCategoryNamesSetup();
    }

    public string applicationName {
      get {
        return m_appName;
      }
    }

    /// <summary>
    /// Overwrites an existing name or adds a new one, so a repeated category never throws.
    /// </summary>
    public void setMessageCategoryName(MessageCategory messageCategory, string name) {

      if(m_messageCategoryMap.ContainsKey(messageCategory)) {
        m_messageCategoryMap[messageCategory] = name;
      } else {
        m_messageCategoryMap.Add(messageCategory, name);
      }
    }

    public string getMessageCategoryName(MessageCategory messageCategory) {
      if(m_messageCategoryMap.ContainsKey(messageCategory)) {
        return m_messageCategoryMap[messageCategory];
      }
      throw new ArgumentException("Message category does not exist in the names map.");
    }

    /// <summary>
    /// Throws if an enum value is missing from both the defaults and the subclass's names.
    /// </summary>
    private void validateCategoryNamesSetup() {
      foreach(MessageCategory category in Enum.GetValues(typeof(MessageCategory))) {
        if(!m_messageCategoryMap.ContainsKey(category)) {
          throw new Exception(String.Format("Name for {0} was not set up.", category));
        }
      }
    }
  }
}
