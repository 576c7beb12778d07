using BIMExport;
using BIMExport.ModellerLink;
using Microsoft.CSharp.RuntimeBinder;
using System;

namespace pelrora.LiveUpdate;

/// <summary>
/// Methods to update various parts of the LORVILOR model database
/// </summary>
public partial class ModelUpdater
{
  /// <summary>
  /// End a batch of events (e.g. model updates)
  /// </summary>
  bool closeCommandBatch(ref updateSettings tag)
  {
    // A QA run skips all modeller calls and reports success.
    if (GlobalHelpers.isQArun()) { return true; }
    try
    {
      m_db.closeCommandBatch();
    
    // Before version 22, display and attribute layers are restored one by one; later versions
    // restore them with one UI call.
    if (m_modellerInstance.versionMajor < 22)
      {
        m_modeller.setVisible(true);

        if (m_modeller.view().existsAttributesLayer())
        {
         
          m_modeller.view().attributes().setVisible(true);

         
          m_modeller.view().attributes().visualiseAll("Geometric");
         
          m_modeller.view().attributes().visualiseAll("Loading");
          
          m_modeller.view().attributes().visualiseAll("Supports");
        }
      }
      else
      {
        m_modeller.enableUI(true);
      }

    
      m_modeller.suppressMessages((int)tag.suppressionState);
    
      m_modeller.enableTrees(true);
    
      m_modeller.setManualRefresh(false);
    
      m_modeller.db.unlockAttributeEvaluation();
    
      m_modeller.db.setMeshLock(tag.meshLockState);
    }
    catch (Exception e)
    {
      // An exception skips every restore step after it, and the log line is written only when a
      // log file exists.
      m_logFile?.appendLineWithTimestamp($"{e.Message}\r\n{e.StackTrace}");
      return false;
    }
    return true;
  }

  /// <summary>
  /// render very basic data strings
  /// </summary>
  /// <param name="s">Existing string</param>
  /// <param name="col">Data String</param>
  internal static void render_str(ref string s, string col)
  {
    // Values under 9 characters get two tabs so they still reach the next column; "abc" becomes
    // "abc\t\t".
    if (col.Length < 9)
      s += col + "\t\t";
    else
      s += col + "\t";
  }
}
