/*
 * Turns a model into one VBScript text for the analysis program. getLANRITORForModel resets the
 * shared buffer, validates the model and builds the sub-writers, then writes the header, the body
 * and the footer under the invariant culture. The result is returned as a string.
 * writeLANRITORToFile then stores that string either encrypted or as plain text. The body order is
 * fixed: attribute definitions, groups, members, rigid-link attributes, assignments and then slice
 * utilities, so every script variable exists before anything uses it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using BIMExport.Common;
using BIMExport.Encryption;
using BIMExport.Geometry;
using BIMExport.Logging;
using BIMExport.LANRITORModelObjects;

namespace BIMExport.LANRITORWrite
{
		/// <summary>
		/// Builds one analysis-program script from an LANRITORModelData. All section writers append to
		/// the shared m_sb, so one instance must not write two models at the same time.
		/// </summary>
		public class LANRITORWriter
		{
				/// <summary>
				/// This value is written into the header as the newFeaturesMergeable option. It
				/// stays false until setGeometryMergeableState is called.
				/// </summary>
				private bool m_geometryMergeableState;
				private LANRITORModelData m_lanritorModelData;

				private AttributeWriter m_attributeWriter;
				private MemberWriter m_memberWriter;
				private AssignmentWriter m_assignmentWriter;
				private LANRITORWriterSettings m_settings;
				/// <summary>
				/// The index of each group in this list gives its script variable through
				/// groupName(i). The list is shared with MemberWriter so that members use the same
				/// index.
				/// </summary>
				private List<string> m_groups;
				/// <summary>
				/// An analysis category that is missing here makes the header lookup throw when
				/// setAnalysisCategory is on.
				/// </summary>
				private readonly Dictionary<LANRITORAnalysisCategory, string> m_verticalDirectionPerAnalysisCategory = new Dictionary<LANRITORAnalysisCategory, string>
				{
						{ LANRITORAnalysisCategory.Structural3D,                  "Z" },
						{ LANRITORAnalysisCategory.Structural2DAxisymmetric, "Y" },
						{ LANRITORAnalysisCategory.Structural2DGrillagePlate,     "Z" },
						{ LANRITORAnalysisCategory.Structural2DInplane,           "Y" }
				};
				

				/// <summary>
				/// Cleared at the start of every model, so a previous script must be taken out
				/// before the next call.
				/// </summary>
				private readonly StringBuilder m_sb = new StringBuilder();

				public LANRITORWriter(LANRITORWriterSettings settings)
				{
						m_settings = settings;
				}

				/// <summary>
				/// Runs once per getLANRITORForModel call. Attribute names are finalised before any
				/// writer is built, so every later reference to an attribute uses the same final
				/// name.
				/// </summary>
				private void initializeWriter(LANRITORModelData lanritorModelData)
				{
						m_lanritorModelData = lanritorModelData;
						lanritorModelData.finaliseAttributeNames();
						// Validation runs before anything is written. On failure, all messages are
						// joined one per line into a single exception.
						if (!lanritorModelData.validateLoadAssignmentScopes(out var validationMessages))
						{
								throw new Exception(@"Found issues with loadcase assignment scopes in the model:
" + string.Join(@"
", validationMessages));
						}

						m_groups = lanritorModelData.groups.ToList();
						m_sb.Clear();

						// All three writers append to the same buffer, so their output appears in
						// the order in which this class calls them.
						m_attributeWriter = new AttributeWriter(lanritorModelData, m_sb);
						m_memberWriter = new MemberWriter(lanritorModelData, m_sb, m_groups);
						m_assignmentWriter = new AssignmentWriter(lanritorModelData, m_sb);
				}

				public void setGeometryMergeableState(bool geometryMergeableState = false)
				{
						m_geometryMergeableState = geometryMergeableState;
				}

				public string getLANRITORForModel(LANRITORModelData modelData, string prependedText = null, string appendedText = null)
				{
						initializeWriter(modelData);

						// The invariant culture makes doubles interpolated into the script use '.'
						// on every machine locale, so 0.5 is never written as "0,5". The previous
						// culture is put back once writing is finished.
						var prev = Thread.CurrentThread.CurrentCulture;
						Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

						// writing just to a string
						// and if that's successful only then write to file
						// because any inconsistency in the created data,
						// LANRITOR compiler will be unable to digest it.
						// So execute it fully once
						writeVbScriptHeader(prependedText);
						writeLANRITORForModel();
						writeVBScriptFooter(appendedText);

						Thread.CurrentThread.CurrentCulture = prev;

						return m_sb.ToString();
				}

				/// <summary>
				/// Any exception while writing is caught and reported as a false return rather than
				/// thrown.
				/// </summary>
				public bool writeLANRITORToFile(string lanritorScript, string filename)
				{
						TempFileManager.cleanupTempFiles();
						try
						{
								if (m_settings.encryptOutput)
								{
										// The encrypted branch writes the lanritorScript argument
										// as UTF-8 bytes.
										using (var stringStream = new MemoryStream(Encoding.UTF8.GetBytes(lanritorScript)))
										{
												var encrypter = new StreamEncryption(m_settings.encryptionMagicNumber);
												encrypter.encryptStreamToFile(stringStream, filename);
										}

								}
								else
								{
										// FileMode.Create replaces an existing file, and
										// StreamWriter writes UTF-8 by default.
										using (var fs = new FileStream(filename, FileMode.Create))
										using (var sw = new StreamWriter(fs))
										{
												sw.Write(lanritorScript);
										}
								}
						}
						catch
						{
								return false;
						}

						return true;

				}

				private void writeVbScriptHeader(string prependedText = null)
				{
						m_sb.AppendLine("$ENGINE=VBScript");
						m_sb.AppendLine(@"removeWarning(""Can't visualise attributes without a mesh"")");
						bool isQaRun = GlobalHelpers.isQArun();
						// Outside QA runs, the database creation, title and category lines are
						// wrapped in an existence check. The same condition closes the block with
						// "end if", so the two tests must stay identical for the script to parse.
						if (!isQaRun && m_settings.createNewDatabase && m_settings.checkIfDatabaseExistsAlready)
						{
								m_sb.AppendLine("if not existsDatabase() then");
						}

						if (m_settings.createNewDatabase)
						{
								// The database sits beside the model file with the extension
								// changed, so "model.abc" becomes "model.mdl".
								var databaseFullpath = Path.ChangeExtension(m_settings.modelFullpath, ".mdl");
								m_sb.AppendLine($@"call newDatabase(""Structural"", ""{databaseFullpath}"")");
						}

						if (!string.IsNullOrEmpty(m_lanritorModelData.title))
						{
								// The title is inserted between quotes with each double quote
								// doubled, so it stays inside the script string.
								var escapedTitle = m_lanritorModelData.title.Replace("\"", "\"\"");
								m_sb.AppendLine($@"call database.setModelTitle(""{escapedTitle}"")");
						}

						m_sb.AppendLine(@"call database.setTimescaleUnits(""Seconds"")");

						if (m_settings.setAnalysisCategory)
						{
								var desc = GlobalHelpers.getDescription(m_lanritorModelData.analysisCategory);
								m_sb.AppendLine($@"call database.setAnalysisCategory(""{desc}"")");
								// The vertical axis follows the category: Z for 3D and
								// grillage/plate, Y for axisymmetric and in-plane.
								m_sb.AppendLine($@"call database.setVerticalDir(""{m_verticalDirectionPerAnalysisCategory[m_lanritorModelData.analysisCategory]}"")");
						}


						if (!isQaRun && m_settings.createNewDatabase && m_settings.checkIfDatabaseExistsAlready)
						{
								m_sb.AppendLine("end if");
						}

						// Units are set outside the existence check, so they are applied even when
						// the database already exists.
						if (m_settings.setUnits)
						{
								m_sb.AppendLine($@"call database.setModelUnits(""{m_lanritorModelData.unitSet}"")");
						}

						// The program's current mergeable option is saved in the script variable
						// mergeState, and the footer restores it as its last step.
						m_sb.AppendLine(@"mergeState = database.options.getBoolean(""newFeaturesMergeable"", true)");
						var geometryMergeable = m_geometryMergeableState ? "true" : "false";
						m_sb.AppendLine(        $@"call database.options.setBoolean(""newFeaturesMergeable"", {geometryMergeable})");

						// Caller text goes after all header settings and before any model content.
						if (!string.IsNullOrEmpty(prependedText))
						{
								m_sb.AppendLine(prependedText);
						}
				}

				private void writeLANRITORForModel()
				{
						// Attribute definitions come first so that member and assignment lines can
						// refer to the attribute variables.
						writeLANRITORForAttributeDefinitions();
						writeLANRITORForGroups();

						if (m_lanritorModelData.hasMembers)
						{
								// The master object set is created only when members exist. The
								// footer's makeMergeable step uses the same condition.
								m_sb.AppendLine(@"set " + LANRITORVariableNames.masterObjectSetName() + " = newObjectSet()");
						}

						if (m_lanritorModelData.pointMembers.Count > 0)
						{
								writeLANRITORForPointMembers();
						}

						if (m_lanritorModelData.lineMembers.Count > 0)
						{
								writeLANRITORForLineMembers();
						}

						if (m_lanritorModelData.surfaceMembers.Count > 0)
						{
								writeLANRITORForSurfaceMembers();
						}

						if (m_lanritorModelData.volumeMembers.Count > 0)
						{
								writeLANRITORForVolumeMembers();
						}

						if (m_lanritorModelData.rigidLinks.Count > 0)
						{
								// Rigid-link attributes are written after all members.
								m_attributeWriter.writeLANRITORForRigidLinkAttributes();
						}
						writeLANRITORForAttributeAssignment();
						writeLANRITORForBeamShellSliceResultantsUtilities();
				}

				protected virtual void writeVBScriptFooter(string appendedText = null)
				{
						// The mesh update comes before the caller's appended text.
						if (m_settings.updateMesh)
						{
								m_sb.AppendLine(@"call database.updateMesh()");
						}

						if (!string.IsNullOrEmpty(appendedText))
						{
								m_sb.AppendLine(appendedText);
						}

						// The slice resource is appended only when the body wrote slice utilities.
						if (m_lanritorModelData.beamShellSliceResultantsUtilities.Any())
						{
							m_sb.AppendLine();
							m_sb.AppendLine(
							Properties.Resources.LANRITORBeamShellSliceLinesString);
						}

						if (m_settings.createNewDatabase)
						{
							m_sb.AppendLine();
							m_sb.AppendLine(
								Properties.Resources.LANRITORDatabaseSave);
						}

						// Both conditions are needed because the master object set exists only
						// when the model has members.
						if (m_settings.makeGeometryMergeable && m_lanritorModelData.hasMembers)
						{
								m_sb.AppendLine();
								m_sb.AppendLine(@"call geometryData.setAllDefaults()");
								m_sb.AppendLine(@"call geometryData.setLowerOrderGeometryType(""points"")");
								m_sb.AppendLine(       @"call " + LANRITORVariableNames.masterObjectSetName() + ".makeMergeable(geometryData)");
								m_sb.AppendLine(@"set " + LANRITORVariableNames.masterObjectSetName() + " = nothing");
						}

						// Puts back the option value saved in mergeState by the header.
						m_sb.AppendLine(@"call database.options.setBoolean(""newFeaturesMergeable"", mergeState)");
						
				}

				private void writeLANRITORForGroups()
				{
						if (!m_groups.Any()) { return;}

						m_sb.AppendLine($@"
' Create groups
");
						// Quotes in each group name are doubled, and the loop index i picks the
						// group's variable name.
						for (var i = 0; i < m_groups.Count; i++)
						{
								var currGroup = m_groups[i].Replace("\"", "\"\"");
								m_sb.AppendLine($@"set {LANRITORVariableNames.groupName(i)} = database.createEmptyGroup(""{currGroup}"")");
						}
				}

				private void writeLANRITORForAttributeDefinitions()
				{
						if (m_lanritorModelData.analyses.Any())
						{
							// Existing analyses are deleted before any loadcases are written, so
							// new ones do not mix with old ones.
							if (m_settings.clearExistingAnalyses && m_lanritorModelData.analyses.Any())
							{
								m_sb.AppendLine(@"call database.deleteAllAnalyses()");
							}

							if (!m_settings.skipAnalysisOutputs)
							{
								m_attributeWriter.writeLANRITORForAnalysesLoadcases(m_settings);
							}
						}

						if (m_lanritorModelData.lineMembers.Any())
						{
								m_attributeWriter.writeLANRITORForLineMeshAttributes();
						}

						if (m_lanritorModelData.surfaceMembers.Any())
						{
								m_attributeWriter.writeLANRITORForSurfaceMeshAttributes();
						}

						if (m_lanritorModelData.volumeMembers.Any())
						{
								m_attributeWriter.writeLANRITORForVolumeMeshAttributes();
						}

						if (m_lanritorModelData.supports.Any())
						{
								m_attributeWriter.writeLANRITORForSupportAttributes();
						}
						if (m_lanritorModelData.loads.Any())
						{
								m_attributeWriter.writeLANRITORForLoadAttributes();
						}

						if (m_lanritorModelData.geometricAttributes.Any())
						{
								m_attributeWriter.writeLANRITORForGeometricAttributes();
						}

						if (m_lanritorModelData.materials.Any())
						{
								m_attributeWriter.writeLANRITORForMaterialAttributes();
						}

						if (m_lanritorModelData.surfaceGeometricAttributes.Any())
						{
								m_attributeWriter.writeLANRITORForSurfaceGeometricAttributes();
						}

						if (m_lanritorModelData.tendonProfiles.Any())
						{
								m_attributeWriter.writeLANRITORForTendonProfiles();
						}

						if (m_lanritorModelData.customAttributes.Any())
						{
							m_attributeWriter.writeLANRITORForCustomAttributes();
						}

						if (m_lanritorModelData.activateDeactivateAttributes.Any())
						{
							m_attributeWriter.writeLANRITORForActivateDeactivateAttributes();
						}
				}

				private void writeLANRITORForAttributeAssignment()
				{
						m_sb.AppendLine();
						// The base-analysis resource is emitted first. The assignments are then
						// wrapped in a lock/unlock pair of attribute evaluation.
						m_sb.AppendLine(Properties.Resources.LANRITORSetBaseAnalysis);
						m_sb.AppendLine("call db.lockAttributeEvaluation()");
						if (m_lanritorModelData.pointMembers.Any())
						{
								m_sb.AppendLine($@"
' Assign attributes to point members
");
						}
						foreach (var pm in m_lanritorModelData.pointMembers)
						{
								m_assignmentWriter.writeLANRITORForPointMemberAssignments(pm);
						}

						if (m_lanritorModelData.lineMembers.Any())
						{
								m_sb.AppendLine($@"
' Assign attributes to line members
");
						}
						foreach (var lineMember in m_lanritorModelData.lineMembers)
						{
								m_assignmentWriter.writeLANRITORForLineMemberAssignments(lineMember);
						}

						if (m_lanritorModelData.surfaceMembers.Any())
						{
								m_sb.AppendLine($@"
' Assign attributes to surface members
");
						}

						if (m_lanritorModelData.surfaceMembers.Count > 0)
						{
								// The surface object set must exist before the surface assignment
								// lines that follow.
								m_sb.AppendLine(@"set " + LANRITORVariableNames.surfaceSetName() + " = newObjectSet()");
						}

						foreach (var sm in m_lanritorModelData.surfaceMembers)
						{
								m_assignmentWriter.writeLANRITORForSurfaceMemberAssignments(sm);
						}

						if (m_lanritorModelData.volumeMembers.Any())
						{
								m_sb.AppendLine($@"
' Assign attributes to volume members
");
						}
						foreach (var volMember in m_lanritorModelData.volumeMembers)
						{
								m_assignmentWriter.writeLANRITORForVolumeMemberAssignments(volMember);
						}

						if (m_lanritorModelData.rigidLinks.Any())
						{
								m_sb.AppendLine($@"
' Assign attributes to rigid links
");
						}
						foreach (var rigidLink in m_lanritorModelData.rigidLinks)
						{
								m_assignmentWriter.writeLANRITORForRigidLinkAssignments(rigidLink);
						}


						// Closes the lock opened before the assignments. Every path above reaches
						// it.
						m_sb.AppendLine("call db.unlockAttributeEvaluation()");


				}

				private void writeLANRITORForPointMembers()
				{
						m_sb.AppendLine($@"
' Create point members
");
						foreach (var pm in m_lanritorModelData.pointMembers)
						{
								m_memberWriter.writeLANRITORForPointMember(pm);
						}
						m_sb.AppendLine($@"
");
				}

				private void writeLANRITORForLineMembers()
				{
						m_sb.AppendLine($@"
' Create line members
");
						foreach (var lineMember in m_lanritorModelData.lineMembers)
						{
								m_memberWriter.writeLANRITORForLineMember(lineMember);
						}
						m_sb.AppendLine($@"
");
				}

				private void writeLANRITORForSurfaceMembers()
				{
						m_sb.AppendLine($@"
' Create surface members
");
						foreach (var sm in m_lanritorModelData.surfaceMembers)
						{
								m_memberWriter.writeLANRITORForSurfaceMember(sm);
						}
						m_sb.AppendLine($@"
");
				}

				private void writeLANRITORForVolumeMembers()
				{
						m_sb.AppendLine($@"
' Create volume members
");
						foreach (var vm in m_lanritorModelData.volumeMembers)
						{
								m_memberWriter.writeLANRITORForVolumeMember(vm);
						}
						m_sb.AppendLine($@"
");
				}

				private void writeLANRITORForBeamShellSliceResultantsUtilities()
				{
					if (!m_lanritorModelData.beamShellSliceResultantsUtilities.Any()) { return; }

						m_sb.AppendLine($@"
' Create beam/shell slice resultants utilities
");
						foreach (LANRITORBeamShellSliceResultants utility in m_lanritorModelData.beamShellSliceResultantsUtilities)
						{
							writeLANRITORForBeamShellSliceResultantsUtility(utility);
						}
				}

				private void writeLANRITORForBeamShellSliceResultantsUtility(LANRITORBeamShellSliceResultants utility)
				{
					// In VBScript, True is -1 and False is 0, so booleans are written as those
					// integers.
					int bool2VarBool(bool val) { return val ? -1 : 0; }

						var selectedLines = utility.selectedLines.ToList();
						// ReDim takes the upper bound, not the count, so three lines give arr(2),
						// with indices 0 to 2.
						var endLineIndex = selectedLines.Count - 1;
						var arrayName = LANRITORVariableNames.shellSliceLineArrayName();
						m_sb.AppendLine($@"ReDim {arrayName}({endLineIndex})");
						for (var i = 0; i < selectedLines.Count; ++i)
						{
								var line = selectedLines[i];
								var varName = LANRITORVariableNames.lineName(line.lineFeature);

								m_sb.AppendLine($@"set {arrayName}({i}) = {varName}");
						}
						m_sb.AppendLine($@"shellSliceLocationString = getBeamShellSliceLocationString({arrayName})");
						m_sb.AppendLine($@"set slice = database.createBeamShellSlice(""{utility.name}"")");
						// The extent mode is 0 when there is no extent group and 2 when there is
						// one. The spacing enum is written as its integer value, and numbers use
						// the invariant culture set by the caller.
						m_sb.AppendLine($@"call slice.setBeamShellSlice({(int)utility.spacing}, ""{utility.spacingValue}"", {bool2VarBool(utility.includeAdditionalSlicesAtPoints)}, {utility.distanceForChainage}, {bool2VarBool(utility.momentsAboutNeutral)}, {bool2VarBool(utility.useSliceWidth)}, {utility.sliceWidth}, {bool2VarBool(utility.includeWholeElementsOnly)}, {bool2VarBool(utility.smoothCorners)}, ""Slice"", {(string.IsNullOrEmpty(utility.extentGroup) ? 0 : 2)}, ""{utility.extentGroup}"", shellSliceLocationString, {utility.rotation})");
				}
		}
}
