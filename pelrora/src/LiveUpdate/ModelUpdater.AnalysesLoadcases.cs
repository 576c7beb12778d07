/*
 * Synchronises the analyses and loadcases in the raw model data into a live model reached through
 * dynamic database calls. Each raw analysis is matched to a live analysis in one of three ways: by
 * the component id stored under ANALYSIS_INTERNAL_ID, by an unlinked live analysis of the same
 * name, or by creating a new one. Name clashes are reported through m_updateMessages and that
 * analysis is skipped. The loadcases of each matched analysis are then reused or created and given
 * gravity settings. Finally, linked live analyses whose component id was not processed lose their
 * stored id, so they stay in the model but are no longer linked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using pelrora.Goos;
using System.Windows.Markup;
using Grasshopper.Kernel.Types;
using System.Runtime.Remoting;
using Grasshopper.Kernel.Undo;
using Grasshopper.GUI.Script;
using Grasshopper.Kernel.Undo.Actions;

namespace pelrora.LiveUpdate
{
    public partial class ModelUpdater
    {
        private void updateAnalysesLoadcasesInLiveModel()
        {
            var analyses = m_rawModelData.analyses;

            // A new model with at least one analysis clears every live analysis first. Because
            // liveAnalyses is read after this, every raw analysis then takes the create path.
            if(m_updateSettings.newModel && analyses.Any())
            {
                m_db.deleteAllAnalyses();
            }

            // Used to check if analysis is base analysis 
            var baseAnalysisName = m_lanritorModelData.baseAnalysis;

            // Collect analyses from the live model
            dynamic[] liveAnalyses = m_db.getAnalyses();

            // Pairs of component id and live analysis already linked through ANALYSIS_INTERNAL_ID.
            // The list grows below when an existing analysis is adopted, and the final loop
            // unlinks entries from it.
            var liveAnalysesData = getLinkedLiveAnalyses(liveAnalyses);


            // Collects the component ids handled in this pass. Any linked id missing here at the
            // end is unlinked.
            var updatedGuids = new List<Guid>();

            // Create or update information of model analyses 
            foreach (var analysis in analyses) // analyses from raw model data
            {
                // When no link matches, FirstOrDefault on the tuple list yields an empty Guid and
                // a null analysis, which the check below detects.
                var linkedLiveAnalysis = liveAnalysesData.FirstOrDefault(a => a.Item1.Equals(analysis.componentId));

                dynamic liveAnalysis;

                if (linkedLiveAnalysis.Item1 != default(Guid) || linkedLiveAnalysis.Item2 != null)
                {
                    liveAnalysis = linkedLiveAnalysis.Item2;
                    string liveAnalysisName = liveAnalysis.getName();

                    if (!liveAnalysisName.Equals(analysis.Value.name)) // rename analysis 
                    {
                        // Renaming is refused if any live analysis already has the target name.
                        // This keeps live analysis names unique.
                        var liveModelAnalyiss = liveAnalyses.FirstOrDefault(a => analysis.Value.name.Equals(a.getName()));

                        if(liveModelAnalyiss != null)
                        {
                            m_updateMessages.Add((GH_RuntimeMessageLevel.Error, $"Skipped renaming analysis {liveAnalysisName} to {analysis.Value.name}: live model already contains analysis with the same name."));
                            // Skipping here also skips the loadcases and leaves the id out of
                            // updatedGuids, so the final loop removes this analysis's link.
                            continue;
                        }

                        liveAnalysis.setName(analysis.Value.name);
                    }
                }
                else
                {
                    var liveModelAnalyiss = liveAnalyses.FirstOrDefault(a => analysis.Value.name.Equals(a.getName()));

                    if (liveModelAnalyiss != null) // live model already contains an analysis with the same name which was linked by another component/script
                    {
                        // An analysis with no stored id is unclaimed and can be adopted. One
                        // carrying an id belongs to another component or script.
                        if (!liveModelAnalyiss.existsValue(ANALYSIS_INTERNAL_ID))
                        {
                            liveAnalysis = liveModelAnalyiss;
                            liveAnalysesData.Add((analysis.componentId, liveAnalysis)); // in case analysis is removed from script but remains linked to the component, avoid creating a modelling even though it exists in the live model
                        }
                        else
                        {
                            m_updateMessages.Add((GH_RuntimeMessageLevel.Error, $"Skipped creating analysis {analysis.Value.name}: live model already contains analysis with the same name which was linked from another component/script."));
                            continue;
                        }
                    }
                    else // create new analysis
                    {
                        liveAnalysis = m_db.createAnalysisStructural(analysis.Value.name, false, "Nonlinear and transient");
                    }

                    // Linking and the configuration below run only for adopted or newly created
                    // analyses. An analysis that was already linked keeps its existing settings.
                    liveAnalysis.createValue(ANALYSIS_INTERNAL_ID);
                    liveAnalysis.setValue(ANALYSIS_INTERNAL_ID, analysis.componentId.ToString());

                    liveAnalysis.setCoupled(false);

                    // Only the analysis named as the base in the model data is made the base.
                    // Every other one inherits from it.
                    if (!analysis.Value.name.Equals(baseAnalysisName))
                    {
                        // Inheritance is set to None before All, so All is applied starting from
                        // None.
                        liveAnalysis.setInheritFromBase("None");
                        liveAnalysis.setInheritFromBase("All");

                        liveAnalysis.setUndeformedMeshStart();

                        liveAnalysis.setSelectedResultsGroup("all");

                        liveAnalysis.setSelectedElementOutputGroup("all");
                        liveAnalysis.setSelectedNodeOutputGroup("all");

                    }
                    else
                    {
                        liveAnalysis.setAsBase();
                    }
                }

                // ----------------
                // Loadcases 
                // ----------------

                var liveAnalysisLoadcases = ((dynamic[])getLoadcasesInAnalysis(liveAnalysis.getName())).Select(ll => (string)System.Convert.ToString(ll.getName())).ToArray();
                // liveAnalysisLoadcases holds the names of the loadcases already in this analysis.
                // They decide whether an existing loadset may be reused.
                foreach (var loadcaseName in analysis.Value.loadcases)
                {
                    dynamic liveLoadcase = null;

                    // The existence check covers the whole model. A loadset found here but not
                    // among this analysis's loadcases belongs to another analysis and is reported
                    // and skipped.
                    if (m_db.existsLoadset(loadcaseName))
                    {
                        if (!liveAnalysisLoadcases.Contains(loadcaseName)) // live model already contains loadcase with the same name
                        {
                            m_updateMessages.Add((GH_RuntimeMessageLevel.Error, $"Skipped creating loadcase {loadcaseName}: live model already contains a loadcase with the same name in a different analysis."));
                            continue;
                        }

                        liveLoadcase = m_db.getLoadset(loadcaseName);
                    }
                    else
                    {
                        // A new loadcase is attached to the analysis by name.
                        liveLoadcase = m_db.createLoadcase(loadcaseName, analysis.Value.name);
                    }


                    if(liveLoadcase != null)
                    {
                        // A null factor map counts as having no factor. For example, with factors
                        // {"LC1": 1.5}, LC1 gets gravity with factor 1.5 and LC2 gets gravity
                        // turned off.
                        if(analysis.Value.gravityLoadcaseFactors?.ContainsKey(loadcaseName) ?? false)
                        {
                            liveLoadcase.addGravity(true);
                            liveLoadcase.setGravityFactor(analysis.Value.gravityLoadcaseFactors[loadcaseName]);

                        }
                        else
                        {
                            liveLoadcase.addGravity(false);
                        }

                    }
                }

                // Auto gravity settings
                if (liveAnalysis != null)
                {
                    // Auto gravity is applied by analysis name, from the raw
                    // gravityOnEntireAnalysis flag.
                    m_db.setAutoGravity(analysis.Value.gravityOnEntireAnalysis, analysis.Value.name);
                }


                // Reaching this point marks the analysis as kept, which protects its link from
                // removal below.
                updatedGuids.Add(analysis.componentId);
            }

            foreach (var liveAnalysisTuple in liveAnalysesData)
            {
                // True for a linked live analysis whose component id was not processed in this
                // pass, including analyses skipped above because of a name clash.
                var analysisRemoved = !updatedGuids.Any(g => g.Equals(liveAnalysisTuple.Item1));

                if(analysisRemoved)
                {
                    dynamic liveAnalysis = liveAnalysisTuple.Item2;
                    // Only the stored id is removed. The analysis itself stays in the live model.
                    if (liveAnalysis.existsValue(ANALYSIS_INTERNAL_ID))
                    {
                        liveAnalysis.removeValue(ANALYSIS_INTERNAL_ID);
                    }
                }
            }
        }
    }
}
