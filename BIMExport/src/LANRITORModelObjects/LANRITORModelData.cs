using BIMExport.Common;
using BIMExport.Logging;
using BIMExport.LANRITORGeometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BIMExport.LANRITORModelObjects
{
	public class LANRITORModelData
	{
		/// <summary>
		/// Analysis category (geometry type).
		/// </summary>
		private LANRITORAnalysisCategory m_analysisCategory;

		/// <summary>
		/// Uses these units in all text file.
		/// </summary>
		private LANRITORUnitSet m_unitSet;

		/// <summary>
		/// Base analysis is displayed in FEMOutput.
		/// </summary>
		private string m_baseAnalysis; // name of analysis

		/// <summary>
		/// Index of next point member.
		/// </summary>
		private int m_nextPointMemberId;

		/// <summary>
		/// Index of next line member.
		/// </summary>
		private int m_nextLineMemberId;

		/// <summary>
		/// Index of next surface member.
		/// </summary>
		private int m_nextSurfaceMemberId;

		/// <summary>
		/// Index of next volume member.
		/// </summary>
		private int m_nextVolumeMemberId;

		private LANRITORFeatureDatabase m_featureDb = new LANRITORFeatureDatabase();

		/// <summary>
		/// List of point members.
		/// </summary>
		private List<LANRITORPointMember> m_pointMembers = new List<LANRITORPointMember>();

		/// <summary>
		/// List of line members.
		/// </summary>
		private List<LANRITORLineMember> m_lineMembers = new List<LANRITORLineMember>();

		/// <summary>
		/// List of surface members.
		/// </summary>
		private List<LANRITORSurfaceMember> m_surfaceMembers = new List<LANRITORSurfaceMember>();

		/// <summary>
		/// List of volume members.
		/// </summary>
		private List<LANRITORVolumeMember> m_volumeMembers = new List<LANRITORVolumeMember>();

		/// <summary>
		/// List of supports.
		/// </summary>
		private List<LANRITORUniqueIdObject> m_supports = new List<LANRITORUniqueIdObject>();

		/// <summary>
		/// List of loads.
		/// </summary>
		private List<LANRITORUniqueIdObject> m_loads = new List<LANRITORUniqueIdObject>();

		/// <summary>
		/// List of surface geometric attributes.
		/// </summary>
		private List<LANRITORUniqueIdObject> m_surfaceGeometricAttributes = new List<LANRITORUniqueIdObject>();

		/// <summary>
		/// List of meshes.
		/// </summary>
		private List<LANRITORUniqueIdObject> m_meshes = new List<LANRITORUniqueIdObject>();

		/// <summary>
		/// List of local coordinate systems.
		/// </summary>
		private List<LANRITORUniqueIdObject> m_localCoordinateSystems = new List<LANRITORUniqueIdObject>();

		/// <summary>
		/// List of tendon profiles.
		/// </summary>
		private List<LANRITORUniqueIdObject> m_tendonProfiles = new List<LANRITORUniqueIdObject>();

		/// <summary>
		/// List of rigid links, not considered model objects.
		/// </summary>
		private List<LANRITORRigidLink> m_rigidLinks = new List<LANRITORRigidLink>();

		/// <summary>
		/// List of sections.
		/// </summary>
		private List<LANRITORUniqueIdObject> m_sections = new List<LANRITORUniqueIdObject>();

		/// <summary>
		/// List of materials.
		/// </summary>
		private List<LANRITORUniqueIdObject> m_materials = new List<LANRITORUniqueIdObject>();

		/// <summary>
		/// List of geometric attributes.
		/// </summary>
		private List<LANRITORUniqueIdObject> m_geometricAttributes = new List<LANRITORUniqueIdObject>();

		/// <summary>
		/// List of custom attributes.
		/// </summary>
		private List<LANRITORUniqueIdObject> m_customAttributes = new List<LANRITORUniqueIdObject>();

		/// <summary>
		/// List of activate/deactivate attributes.
		/// </summary>
		private List<LANRITORUniqueIdObject> m_activateDeactivateAttributes = new List<LANRITORUniqueIdObject>();

		/// <summary>
		/// Unlike the other attribute lists, its property returns a copy in insertion order, not
		/// sorted by id.
		/// </summary>
		private List<LANRITORUniqueIdObject> m_beamShellSliceResultantsUtilities = new List<LANRITORUniqueIdObject>();

		/// <summary>
		/// List of analyses.
		/// </summary>
		private List<LANRITORAnalysis> m_analyses = new List<LANRITORAnalysis>();

		public LANRITORModelData(LANRITORUnitSet unitSet, LANRITORAnalysisCategory analysisCategory = LANRITORAnalysisCategory.Structural3D)
		{
			m_unitSet = unitSet;
			m_analysisCategory = analysisCategory;
		}

		/// <summary>
		/// Title of model.
		/// </summary>
		public string title { get; set; }

		/// <summary>
		/// Checks if model has existing members.
		/// </summary>
		public bool hasMembers => pointMembers.Count + lineMembers.Count + surfaceMembers.Count + volumeMembers.Count > 0;

		/// <summary>
		/// Model unit set.
		/// </summary>
		public LANRITORUnitSet unitSet => m_unitSet;

		/// <summary>
		/// Model category.
		/// </summary>
		public LANRITORAnalysisCategory analysisCategory => m_analysisCategory;

		/// <summary>
		/// Name of base analysis.
		/// </summary>
		public string baseAnalysis => m_baseAnalysis;

		/// <summary>
		/// Name of base loadcase.
		/// </summary>
		public string baseLoadcase
		{
			get
			{
				// Returns null when no base analysis has been set or its name matches no analysis.
				LANRITORAnalysis baseAnalysis = getBaseAnalysis();
				if(baseAnalysis == null)
				{
					return null;
				}
				// First() throws when the base analysis has no loadcases. The ?. only covers a
				// null first element.
				return baseAnalysis.loadcases.First()?.name;
			}
		}

		/// <summary>
		/// Point members in the model.
		/// </summary>
		public IReadOnlyList<LANRITORPointMember> pointMembers => m_pointMembers.AsReadOnly();

		/// <summary>
		/// Line members in the model.
		/// </summary>
		public IReadOnlyList<LANRITORLineMember> lineMembers => m_lineMembers.AsReadOnly();

		/// <summary>
		/// Surface members in the model.
		/// </summary>
		public IReadOnlyList<LANRITORSurfaceMember> surfaceMembers => m_surfaceMembers.AsReadOnly();

		/// <summary>
		/// Volume members in the model.
		/// </summary>
		public IReadOnlyList<LANRITORVolumeMember> volumeMembers => m_volumeMembers.AsReadOnly();

		/// <summary>
		/// Sections used in the model.
		/// </summary>
		public List<LANRITORUniqueIdObject> sections => m_sections.OrderBy(a => a.id).ToList();

		/// <summary>
		/// Tendon profiles used in the model.
		/// </summary>
		public List<LANRITORUniqueIdObject> tendonProfiles => m_tendonProfiles.OrderBy(a => a.id).ToList();

		/// <summary>
		/// Materials used in the model.
		/// </summary>
		public List<LANRITORUniqueIdObject> materials => m_materials.OrderBy(a => a.id).ToList();

		/// <summary>
		/// Supports used in the model.
		/// </summary>
		public List<LANRITORUniqueIdObject> supports => m_supports.OrderBy(a => a.id).ToList();

		/// <summary>
		/// Loads used in the model.
		/// </summary>
		public List<LANRITORUniqueIdObject> loads => m_loads.OrderBy(a => a.id).ToList();

		/// <summary>
		/// Geometric attributes used in the model.
		/// </summary>
		public List<LANRITORUniqueIdObject> geometricAttributes => m_geometricAttributes.OrderBy(a => a.id).ToList();

		/// <summary>
		/// Meshes used in the model.
		/// </summary>
		public List<LANRITORUniqueIdObject> meshes => m_meshes.OrderBy(a => a.id).ToList();

		/// <summary>
		/// Surface geometric attributes used in the model.
		/// </summary>
		public List<LANRITORUniqueIdObject> surfaceGeometricAttributes => m_surfaceGeometricAttributes.OrderBy(a => a.id).ToList();

		/// <summary>
		/// Local coordinate systems used in the model.
		/// </summary>
		public List<LANRITORUniqueIdObject> localCoordinateSystems => m_localCoordinateSystems.OrderBy(a => a.id).ToList();

		/// <summary>
		/// Custom attributes used in the model.
		/// </summary>
		public List<LANRITORUniqueIdObject> customAttributes => m_customAttributes.OrderBy(a => a.id).ToList();

		/// <summary>
		/// Activate/deactivate attributes used in the model.
		/// </summary>
		public List<LANRITORUniqueIdObject> activateDeactivateAttributes => m_activateDeactivateAttributes.OrderBy(a => a.id).ToList();

		/// <summary>
		/// Beam shell slice resultant utilities used in the model.
		/// </summary>
		public List<LANRITORUniqueIdObject> beamShellSliceResultantsUtilities => m_beamShellSliceResultantsUtilities.ToList();

		/// <summary>
		/// Analyses used in the model.
		/// </summary>
		public IReadOnlyList<LANRITORAnalysis> analyses => m_analyses.AsReadOnly();

		/// <summary>
		/// Rigid link objects in the model.
		/// </summary>
		public IReadOnlyList<LANRITORRigidLink> rigidLinks => m_rigidLinks.AsReadOnly();

		/// <summary>
		/// Groups of the model.
		/// </summary>
		public IEnumerable<string> groups => getGroups();

		internal LANRITORFeatureDatabase featureDb => m_featureDb;

		/// <summary>
		/// Checks if rigid link properties can be calculated.
		/// </summary>
		public bool canCalculateRigidLinkProperties => hasMembers && m_sections.Count > 0 && m_materials.Count > 0;

		/// <summary>
		/// Adds default analysis to the model.
		/// </summary>
		public void addDefaultAnalysis()
		{
			// Goes through addLoadcase, so it throws if "Loadcase 1" already exists in any
			// analysis. Otherwise it creates "Analysis 1" when needed.
			addLoadcase("Loadcase 1", "Analysis 1");
		}

		/// <summary>
		/// Gets base analysis from model.
		/// </summary>
		/// <returns>Base analysis.</returns>
		public LANRITORAnalysis getBaseAnalysis()
		{
			// Prefers an exact match of the stored name, then a match ignoring case, since
			// setBaseAnalysis accepts names that match ignoring case.
			return findAnalysisIgnoringCase(m_baseAnalysis);
		}

		/// <summary>
		/// Checks if analysis with name <paramref name="analysisName"/> can be found in the model.
		/// </summary>
		/// <param name="analysisName">Name of analysis.</param>
		/// <returns>True if analysis was found, false if not.</returns>
		public bool existsAnalysis(string analysisName)
		{
			// Case-insensitive, so "analysis 1" counts as existing when "Analysis 1" is present.
			return analyses.Any(a => string.Equals(a.name, analysisName, StringComparison.InvariantCultureIgnoreCase));
		}

		/// <summary>
		/// Checks if loadcase with name <paramref name="loadcaseName"/> can be found in the model.
		/// </summary>
		/// <param name="loadcaseName">Name of loadcase.</param>
		/// <returns>True if loadcase was found, false if not.</returns>
		public bool existsLoadcase(string loadcaseName)
		{
			return analyses.Any(a => a.loadcases.Any(lc => string.Equals(lc.name, loadcaseName, StringComparison.InvariantCultureIgnoreCase)));
		}

		/// <summary>
		/// Gets an existing point member at parameter <paramref name="point"/>
		/// </summary>
		/// <param name="point">Point position.</param>
		/// <returns>Point member, if any.</returns>
		public LANRITORPointMember getPointMemberAt(LANRITORPoint point)
		{
			return m_featureDb.getPointFeatureAt(point)?.associatedMember as LANRITORPointMember;
		}

		/// <summary>
		/// Gets an existing line member with absolute center geometry <paramref name="curve"/>
		/// </summary>
		/// <param name="curve">Line geometry.</param>
		/// <returns>Line member, if any.</returns>
		public LANRITORLineMember getLineMemberAt(LANRITORCurve curve)
		{
			return m_featureDb.getLineFeatureAt(curve)?.associatedMember as LANRITORLineMember;
		}

		/// <summary>
		/// Gets an existing surface member with absolute center geometry <paramref name="surface"/>
		/// </summary>
		/// <param name="surface">Surface geometry.</param>
		/// <returns>Surface member, if any.</returns>
		public LANRITORSurfaceMember getSurfaceMemberAt(LANRITORSurface surface)
		{
			return m_featureDb.getSurfaceFeatureAt(surface)?.associatedMember as LANRITORSurfaceMember;
		}

		/// <summary>
		/// Creates point member in the model and returns the member object.
		/// </summary>
		/// <param name="point">Point position.</param>
		/// <returns>Point member object.</returns>
		public LANRITORPointMember createPointMember(LANRITORPoint point)
		{
			// The feature database may hand back a feature that already exists at this point. In
			// that case its existing member is returned and no new id is used.
			LANRITORPointFeature f = m_featureDb.createPointFeature(point);
			if(f.associatedMember != null)
			{
				OperationLog.addMessage(MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name
					+ ": Skipped creating member. Feature already has an associated member.");
				return f.associatedMember as LANRITORPointMember;
			}

			LANRITORPointMember m = new LANRITORPointMember(this, f);
			m.setId(++m_nextPointMemberId);
			m_pointMembers.Add(m);
			f.setAssociatedMember(m);
			return m;
		}

		/// <summary>
		/// Removes point member from model and point feature from database.
		/// </summary>
		/// <param name="pointMember">Point member to remove.</param>
		public void removePointMember(LANRITORPointMember pointMember)
		{
			// The member is detached and dropped only when the database reports that it removed
			// the feature. Otherwise the model is left unchanged.
			if(m_featureDb.removePointFeature(pointMember.pointFeature))
			{
				pointMember.pointFeature.removeAssociatedMember();
				m_pointMembers.Remove(pointMember);
			}
		}

		/// <summary>
		/// Creates line member in the model and returns the member object.
		/// </summary>
		/// <param name="curve">Line member geometry.</param>
		/// <returns>Line member object.</returns>
		public LANRITORLineMember createLineMember(LANRITORCurve curve)
		{
			LANRITORLineFeature f = m_featureDb.createLineFeature(curve);

			// Endpoint point members are created before the line member. This way a line always
			// has point members at both ends, even when the line feature already had a member and
			// the method returns early.
			if(f.startPoint.associatedMember == null)
			{
				f.startPoint.setAssociatedMember(createPointMember(f.startPoint.point));
			}

			if(f.endPoint.associatedMember == null)
			{
				f.endPoint.setAssociatedMember(createPointMember(f.endPoint.point));
			}

			// Returns the existing member without using up a line id, so ids stay consecutive.
			if(f.associatedMember != null)
			{
				OperationLog.addMessage(MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name
					+ ": Skipped creating member. Feature already has an associated member.");
				return f.associatedMember as LANRITORLineMember;
			}

			LANRITORLineMember m = new LANRITORLineMember(this, f);
			// Pre-increment makes member ids start at 1. Analysis and rigid link ids start at 0.
			m.setId(++m_nextLineMemberId);
			m_lineMembers.Add(m);
			f.setAssociatedMember(m);
			return m;
		}

		/// <summary>
		/// Removes line member from model and line feature from database.
		/// </summary>
		/// <param name="lineMember">Line member to remove.</param>
		public void removeLineMember(LANRITORLineMember lineMember)
		{
			// Child point members are removed after the line itself. Each removal again depends on
			// the database removing that point feature.
			if(m_featureDb.removeLineFeature(lineMember.lineFeature))
			{
				lineMember.lineFeature.removeAssociatedMember();
				m_lineMembers.Remove(lineMember);

				removePointMember(lineMember.startPointMember);
				removePointMember(lineMember.endPointMember);
			}
		}

		/// <summary>
		/// Creates surface member in the model and returns the member object.
		/// </summary>
		/// <param name="surface">Surface member geometry.</param>
		/// <returns>Surface member object.</returns>
		public LANRITORSurfaceMember createSurfaceMember(LANRITORSurface surface)
		{
			LANRITORSurfaceFeature f = m_featureDb.createSurfaceFeature(surface);

			// Edge line members, and through them their point members, are created before the
			// surface member. This keeps the member hierarchy complete from the bottom up.
			foreach(LANRITORLineFeature lf in f.getAllLineFeatures())
			{
				if(lf.associatedMember == null)
				{
					lf.setAssociatedMember(createLineMember(lf.curve));
				}
			}

			if(f.associatedMember != null)
			{
				OperationLog.addMessage(MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name
					+ ": Skipped creating member. Feature already has an associated member.");
				return f.associatedMember as LANRITORSurfaceMember;
			}

			LANRITORSurfaceMember m = new LANRITORSurfaceMember(this, f);
			m.setId(++m_nextSurfaceMemberId);
			m_surfaceMembers.Add(m);
			f.setAssociatedMember(m);
			return m;
		}

		/// <summary>
		/// Removes surface member from model and surface feature from database.
		/// </summary>
		/// <param name="surfaceMember">Surface member to remove.</param>
		public void removeSurfaceMember(LANRITORSurfaceMember surfaceMember)
		{
			if(m_featureDb.removeSurfaceFeature(surfaceMember.surfaceFeature))
			{
				surfaceMember.surfaceFeature.removeAssociatedMember();
				m_surfaceMembers.Remove(surfaceMember);

				// Edge line members are removed after the surface, and each of those then removes
				// its own end points.
				foreach(LANRITORLineMember lM in surfaceMember.lineMembers)
				{
					removeLineMember(lM);
				}
			}
		}

		/// <summary>
		/// Creates volume member in the model and returns the member object.
		/// </summary>
		/// <param name="volume">Volume member geometry.</param>
		/// <returns>Volume member object.</returns>
		public LANRITORVolumeMember createVolumeMember(LANRITORVolume volume)
		{
			LANRITORVolumeFeature f = m_featureDb.createVolumeFeature(volume);

			// Face surface members are created before the volume member, for the same reason as
			// the edges of a surface.
			foreach(LANRITORSurfaceFeature sf in f.surfaceFeatures)
			{
				if(sf.associatedMember == null)
				{
					sf.setAssociatedMember(createSurfaceMember(sf.surface));
				}
			}

			if(f.associatedMember != null)
			{
				OperationLog.addMessage(MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name
					+ ": Skipped creating member. Feature already has an associated member.");
				return f.associatedMember as LANRITORVolumeMember;
			}

			LANRITORVolumeMember m = new LANRITORVolumeMember(this, f);
			m.setId(++m_nextVolumeMemberId);
			m_volumeMembers.Add(m);
			f.setAssociatedMember(m);
			return m;
		}

		/// <summary>
		/// Removes volume member from model and volume feature from database.
		/// </summary>
		/// <param name="volumeMember">Volume member to remove.</param>
		public void removeVolumeMember(LANRITORVolumeMember volumeMember)
		{
			if(m_featureDb.removeVolumeFeature(volumeMember.volumeFeature))
			{
				volumeMember.volumeFeature.removeAssociatedMember();
				m_volumeMembers.Remove(volumeMember);

				// Face surface members are removed after the volume, which cascades down to lines
				// and points.
				foreach(LANRITORSurfaceMember sM in volumeMember.surfaceMembers)
				{
					removeSurfaceMember(sM);
				}
			}
		}

		/// <summary>
		/// Adds new analysis to the model and returns the analysis object.
		/// </summary>
		/// <param name="analysisName">Name for new analysis.</param>
		/// <returns>Analysis object.</returns>
		/// <exception cref="RestrictedByLANRITORException">Thrown if already existing analysis has name <paramref name="analysisName"/>.</exception>
		public LANRITORAnalysis addAnalysis(string analysisName)
		{
			// Duplicate analysis names are detected case-sensitively.
			if(m_analyses.FirstOrDefault(a => string.Equals(a.name, analysisName)) != null)
			{
				throw new RestrictedByLANRITORException($"Analysis with name {analysisName} already exists in the model.");
			}

			LANRITORAnalysis analysis = new LANRITORAnalysis(analysisName);
			// The id equals the list position, so the first analysis gets id 0.
			analysis.setId(m_analyses.Count);
			m_analyses.Add(analysis);
			return analysis;
		}

		/// <summary>
		/// Checks if loadcase has been added as a loadcase to any analysis.
		/// </summary>
		/// <param name="loadcase">Name of loadcase.</param>
		/// <returns>Name of analysis if loadcase found, null if not.</returns>
		public string getAnalysisFromLoadcase(string loadcase)
		{
			// Exact, case-sensitive match. It returns the first analysis holding the loadcase, or
			// null when none does.
			return m_analyses.FirstOrDefault(a => a.loadcases.Select(l => l.name).Contains(loadcase))?.name;
		}

		/// <summary>
		/// Gets an existing analysis from the model.
		/// </summary>
		/// <param name="analysis">Analysis name.</param>
		/// <returns>Analysis object.</returns>
		public LANRITORAnalysis getAnalysis(string analysis)
		{
			return m_analyses.FirstOrDefault(a => string.Equals(a.name, analysis));
		}

		private LANRITORAnalysis findAnalysisIgnoringCase(string analysisName)
		{
			return getAnalysis(analysisName) ?? m_analyses.FirstOrDefault(a => string.Equals(a.name, analysisName, StringComparison.InvariantCultureIgnoreCase));
		}

		/// <summary>
		/// Adds new loadcase to the model and returns the loadcase object.
		/// </summary>
		/// <param name="loadcaseName">Name for new loadcase.</param>
		/// <param name="analysisName">Name for new analysis where the loadcase should be placed. If it includes null, the loadcase is placed under first analysis found or (if no analysis found) under a newly created analysis named "Analysis 1".</param>
		/// <returns>Loadcase object.</returns>
		/// <exception cref="RestrictedByLANRITORException">Thrown if already existing loadcase has name <paramref name="loadcaseName"/>.</exception>
		public LANRITORLoadcase addLoadcase(string loadcaseName, string analysisName = null)
		{
			// Loadcase names must be unique across all analyses, not only within the target
			// analysis. This check is case-sensitive.
			if(m_analyses.Any(a => a.loadcases.Any(lc => string.Equals(lc.name, loadcaseName))))
			{
				throw new RestrictedByLANRITORException($"Loadcase with name {loadcaseName} already exists in the model.");
			}

			LANRITORLoadcase loadcase = new LANRITORLoadcase(loadcaseName);

			// With no analysis name, the loadcase goes to the first analysis. "Analysis 1" is
			// created first when the model has none.
			if(analysisName == null)
			{
				if(m_analyses.Count == 0)
				{
					addAnalysis("Analysis 1");
				}
				m_analyses.First().addLoadcase(loadcase);
			}
			else
			{
				LANRITORAnalysis analysis = m_analyses.FirstOrDefault(a => string.Equals(a.name, analysisName));
				if(analysis == null)
				{
					// A new analysis is appended to the list, so Last() is the one just created.
					addAnalysis(analysisName);
					analysis = m_analyses.Last();
				}
				analysis.addLoadcase(loadcase);
			}
			return loadcase;
		}

		/// <summary>
		/// Sets base analysis to the model.
		/// </summary>
		/// <param name="analysisName">Name of base analysis.</param>
		/// <exception cref="ArgumentException">Thrown if model does not have existing analysis with name <paramref name="analysisName"/>.</exception>
		public void setBaseAnalysis(string analysisName)
		{
			if(!existsAnalysis(analysisName))
			{
				throw new ArgumentException("Analysis " + analysisName + " does not exist in the model.");
			}

			m_baseAnalysis = analysisName;
		}

		/// <summary>
		/// Adds a rigid link object to the model.
		/// </summary>
		/// <param name="rigidLink">Rigid link object to add.</param>
		public void addRigidLink(LANRITORRigidLink rigidLink)
		{
			// The id is the list position before adding, so rigid links are numbered from 0 in
			// insertion order.
			rigidLink.setId(m_rigidLinks.Count);
			m_rigidLinks.Add(rigidLink);
		}

		/// <summary>
		/// Adds new model objects to the model if it does not yet exist in the model.
		/// </summary>
		/// <typeparam name="T">Model type.</typeparam>
		/// <param name="newObject">Object to add.</param>
		/// <returns>Existing object if it is already in the model, otherwise new object.</returns>
		/// <exception cref="ArgumentNullException">Thrown if <paramref name="newObject"/> is null.</exception>
		/// <exception cref="Exception">Thrown if <typeparamref name="T"/> is not a supported LANRITORUniqueIdObject inherited type.</exception>
		public T addToModel<T>(T newObject) where T : LANRITORUniqueIdObject
		{
			if(newObject == null) throw new ArgumentNullException(nameof(newObject));

			// The order of the checks matters if one type derives from another. The first matching
			// list wins, so a subtype must be tested before its base type.
			if(newObject is LANRITORLoad)
				addModelObject(m_loads, newObject);
			else if(newObject is LANRITORSection)
				addModelObject(m_sections, newObject);
			else if(newObject is LANRITORSupport)
				addModelObject(m_supports, newObject);
			else if(newObject is LANRITORMaterial)
				addModelObject(m_materials, newObject);
			else if(newObject is LANRITORMesh)
				addModelObject(m_meshes, newObject);
			else if(newObject is LANRITORGeometricLine)
				addModelObject(m_geometricAttributes, newObject);
			else if(newObject is LANRITORGeometricSurface)
				addModelObject(m_surfaceGeometricAttributes, newObject);
			else if(newObject is LANRITORLocalCoordinateSystem)
				addModelObject(m_localCoordinateSystems, newObject);
			else if(newObject is LANRITORTendonProfile)
				addModelObject(m_tendonProfiles, newObject);
			else if(newObject is LANRITORCustomAttribute)
				addModelObject(m_customAttributes, newObject);
			else if(newObject is LANRITORActivate || newObject is LANRITORDeactivate)
				addModelObject(m_activateDeactivateAttributes, newObject);
			else if(newObject is LANRITORBeamShellSliceResultants)
				addModelObject(m_beamShellSliceResultantsUtilities, newObject);
			else
				throw new Exception("Unexpected model object type.");
			// Returns the caller's object, which now carries the id of any matching object already
			// in the model.
			return newObject;
		}

		/// <summary>
		/// Adds new element to the model if it does not yet exist in the element list.
		/// </summary>
		/// <param name="elementList">Existing list of elements. This will be modified if an element <paramref name="newElement"/> does no yet exist in this list.</param>
		/// <param name="newElement">Element to add to the list. If it already exists in the list, its id will match the other element.</param>
		private void addModelObject(List<LANRITORUniqueIdObject> elementList, LANRITORUniqueIdObject newElement)
		{
			// Duplicates are found with the type's Equals, not by reference. A duplicate is not
			// stored; the caller's object just takes the stored object's id, so both refer to one
			// entry.
			LANRITORUniqueIdObject a = elementList.FirstOrDefault(a => a.Equals(newElement));
			if(a != null)
			{
				newElement.setId(a.id);
			}
			else
			{
				// Ids are positions in the list, starting at 0. They stay valid only while nothing
				// is removed from these lists.
				int id = elementList.Count;
				newElement.setId(id);
				elementList.Add(newElement);
			}
		}

		/// <summary>
		/// Gives later attributes with a duplicate name a unique name by adding a suffix. The first
		/// entry of each list is never renamed, and names are compared case-sensitively. Every
		/// object in the listed collections must be an LANRITORAttribute, or Cast throws
		/// InvalidCastException. The ToList copies hold the same object references, so setName
		/// changes the model's own objects.
		/// </summary>
		internal void finaliseAttributeNames()
		{
			// Null or empty names never count as a clash. The entry at indexToExclude is skipped
			// so a name is not matched against itself.
			bool sameNameAttributeExists(List<LANRITORAttribute> attributeList, string nameToCheck, int indexToExclude)
			{
				for(int i = 0; i < attributeList.Count; i++)
				{
					if(i == indexToExclude) { continue; }
					if(!string.IsNullOrEmpty(attributeList[i].name) && string.Equals(attributeList[i].name, nameToCheck)) { return true; }
				}
				return false;
			}

			foreach(List<LANRITORAttribute> attributeList in
				( new List<List<LANRITORUniqueIdObject>>() { m_supports,
					m_loads,
					m_meshes,
					m_sections,
					m_materials,
					m_geometricAttributes,
					m_localCoordinateSystems,
					m_tendonProfiles,
					m_beamShellSliceResultantsUtilities } )
				.Select(l => l.Cast<LANRITORAttribute>().ToList()))
			{
				// A list with zero or one entry cannot have a duplicate.
				if(attributeList.Count <= 1) { continue; }

				// Starts at 1 so the earliest holder of a name keeps it. Entries renamed earlier
				// in the loop are already checked against, so suffixes go up in order. For
				// example, three entries named "C30" become "C30", "C30(1)" and "C30(2)".
				for(int i = 1; i < attributeList.Count; i++)
				{
					LANRITORAttribute a = attributeList[i];
					if(sameNameAttributeExists(attributeList, a.name, i))
					{
						string newName = a.name;
						int num = 1;
						// Caps the search. If every candidate up to the cap is taken, the last one
						// tried is used anyway.
						int maxNum = 10000;
						do
						{
							// The suffix is always added to the original name, not the previous
							// candidate. That gives "C30(2)", never "C30(1)(2)".
							newName = $"{a.name}({num++})";
						}
						while(sameNameAttributeExists(attributeList ,newName, i) && num < maxNum);
						a.setName(newName);
					}
				}
			}
		}

		/// <summary>
		/// Gets rigid link object with id <paramref name="materialId"/>.
		/// </summary>
		/// <param name="materialId">Id of rigid link.</param>
		/// <returns>Rigid link object.</returns>
		public LANRITORRigidLink getRigidLinkById(int materialId)
		{
			// Searches by rigid link id. Returns null when no link has that id.
			return m_rigidLinks.FirstOrDefault(a => a.id == materialId);
		}

		/// <summary>
		/// Gets a collection of all existing groups in the model.
		/// </summary>
		/// <returns>Collection of existing groups in the model.</returns>
		private IEnumerable<string> getGroups()
		{
			// Gathers group names from members of all four kinds. Null group lists and null or
			// empty names are left out. The HashSet removes duplicates and keeps no defined order.
			return m_pointMembers.Cast<LANRITORMember>()
				.Concat(m_lineMembers.Cast<LANRITORMember>())
				.Concat(m_surfaceMembers.Cast<LANRITORMember>())
				.Concat(m_volumeMembers.Cast<LANRITORMember>())
				.Select(m => m.groupNames)
				.Where(g => g != null)
				.SelectMany(g => g)
				.Where(g => !string.IsNullOrEmpty(g))
				.ToHashSet();
		}

		/// <summary>
		/// Checks if the loadcase assignment scope contains the specified loadcase.
		/// </summary>
		/// <param name="scope">Assignment scope for the load.</param>
		/// <param name="loadcase">The loadcase name (case-insensitive).</param>
		/// <returns>True if the scope contains the loadcase; otherwise false.</returns>
		/// <exception cref="InvalidOperationException">Thrown when the scope cannot be properly parsed, e.g. if the loadcase analysis or loadcase in range does not exist.</exception>
		public bool loadcaseAssignmentScopeContainsLoadcase(LANRITORLoadcaseAssignmentScope scope, string loadcase)
		{
			// Validation runs first, so the lookups below can assume the named analysis and
			// loadcases exist. The messages produced here are discarded.
			HashSet<(MessageSeverity severity, string message)> messages = new();
			if(!validateLoadAssignmentScope(scope, ref messages))
			{
				throw new InvalidOperationException("Cannot check for invalid loadcase assignment scopes.");
			}

			if(scope is LANRITORLoadcaseAssignmentScopeAll analysisAllScope)
			{
				LANRITORAnalysis analysis = findAnalysisIgnoringCase(analysisAllScope.analysis);

				// The loadcase counts as contained only if the analysis finds it, that is, the
				// index is 0 or more.
				return analysis.getLoadcaseIndex(loadcase) >= 0;
			}

			else if(scope is LANRITORLoadcaseAssignmentScopeSpecific specificScope)
			{
				// Only the names listed in the scope are compared, ignoring case. The analysis
				// they belong to is not consulted.
				return specificScope.loadcases.Contains(loadcase, StringComparer.InvariantCultureIgnoreCase);
			}
			
			else if(scope is LANRITORLoadcaseAssignmentScopeRange rangeScope)
			{
				// The analysis is taken from the start loadcase. Validation has already ensured
				// the end loadcase belongs to the same one.
				string analysisName = getAnalysisFromLoadcase(rangeScope.fromLoadcase)
					?? m_analyses.FirstOrDefault(a => a.loadcases.Any(l => string.Equals(l.name, rangeScope.fromLoadcase, StringComparison.InvariantCultureIgnoreCase)))?.name;
				LANRITORAnalysis analysis = getAnalysis(analysisName);
				int fromIndex = analysis.getLoadcaseIndex(rangeScope.fromLoadcase);
				// When the range runs to the end of the analysis, the last loadcase index is the
				// upper bound.
				int toIndex = rangeScope.isUntilTheEndOfAnalysis ? analysis.loadcases.Count - 1 : analysis.getLoadcaseIndex(rangeScope.toLoadcase);
				// Min and Max allow the two ends to be given in either order. For example, from
				// index 3 to index 1 checks indices 1, 2 and 3.
				for(int i = Math.Min(fromIndex, toIndex); i <= Math.Max(fromIndex, toIndex); i++)
				{
					if(string.Equals(analysis.loadcases[i].name, loadcase, StringComparison.InvariantCultureIgnoreCase)) { return true; }
				}
				return false;
			}

			// Any other scope type is rejected rather than treated as not containing the loadcase.
			throw new Exception("Unexpected type of loadcase assignment scope.");
		}

		/// <summary>
		/// Validates all load assignment scopes in the model.
		/// </summary>
		/// <param name="messages">The messages and verbosity levels for validation errors, if any.</param>
		/// <returns>False if the scopes are not valid.</returns>
		public bool validateLoadAssignmentScopes(out HashSet<(MessageSeverity severity, string message)> messages)
		{
			// Collects scopes from every load assignment on members of all four kinds.
			IEnumerable<LANRITORLoadcaseAssignmentScope> scopes = m_pointMembers.Cast<LANRITORMember>()
				.Concat(m_lineMembers.Cast<LANRITORMember>())
				.Concat(m_surfaceMembers.Cast<LANRITORMember>())
				.Concat(m_volumeMembers.Cast<LANRITORMember>())
				.SelectMany(m => m.loadAssignments)
				.Select(las => las.loadAssignmentScope);

			messages = new HashSet<(MessageSeverity, string)>();
			// Every scope is checked, even after a failure, so all errors are reported together.
			// The HashSet keeps only one copy of identical messages.
			foreach(LANRITORLoadcaseAssignmentScope scope in scopes)
			{
				validateLoadAssignmentScope(scope, ref messages);
			}
			// Valid only when no message was added.
			return !messages.Any();
		}

		/// <summary>
		/// Validates load assignment scope. If the scope is incorrect, error messages are added.
		/// </summary>
		/// <param name="scope">Assignment scope for the load.</param>
		/// <param name="messages">The messages and verbosity levels for validation errors.</param>
		/// <returns>False if the scope is not valid.</returns>
		public bool validateLoadAssignmentScope(LANRITORLoadcaseAssignmentScope scope, ref HashSet<(MessageSeverity severity, string message)> messages)
		{
			// Analysis name must exist in the model.
			if(scope is LANRITORLoadcaseAssignmentScopeAll analysisAllScope)
			{
				if(!existsAnalysis(analysisAllScope.analysis))
				{
					messages.Add((MessageSeverity.Error, $"Load assignment scope error: analysis {analysisAllScope.analysis} does not exist."));
					return false;
				}
				return true;
			}

			// Loadcases must exist and they must be in the same analysis.
			else if(scope is LANRITORLoadcaseAssignmentScopeSpecific specificScope)
			{
				// Collects the distinct analyses of the listed loadcases. A valid scope has
				// exactly one.
				HashSet<string> analyses = new HashSet<string>();
				foreach(string loadcase in specificScope.loadcases)
				{
					if(!existsLoadcase(loadcase))
					{
						messages.Add((MessageSeverity.Error, $"Load assignment scope error: loadcase {loadcase} does not exist."));
						// Stops at the first missing loadcase, so at most one missing name is
						// reported per scope.
						return false;
					}
					else
					{
						analyses.Add(getAnalysisFromLoadcase(loadcase));
					}
				}

				// An empty loadcase list also gives a count of zero and is reported as invalid.
				if(analyses.Count != 1)
				{
					messages.Add((MessageSeverity.Error, $"Load assignment scope error: loadcases {string.Join(",", specificScope.loadcases)} must be in the same analysis."));
				}
				return analyses.Count == 1;
			}
			
			// Loadcases must exist and they are in the same analysis.
			else if(scope is LANRITORLoadcaseAssignmentScopeRange rangeScope)
			{
				// Both ends are checked before returning, so a missing start and a missing end are
				// each reported.
				bool fail = false;
				bool existedFromLoadcase = existsLoadcase(rangeScope.fromLoadcase);
				if(!existedFromLoadcase)
				{
					messages.Add((MessageSeverity.Error, $"Load assignment scope error: loadcase {rangeScope.fromLoadcase} does not exist."));
					fail = true;
				}
				if(!rangeScope.isUntilTheEndOfAnalysis)
				{
					if(!existsLoadcase(rangeScope.toLoadcase))
					{
						messages.Add((MessageSeverity.Error, $"Load assignment scope error: loadcase {rangeScope.toLoadcase} does not exist."));
						fail = true;
					}
					else if(existedFromLoadcase && !string.Equals(getAnalysisFromLoadcase(rangeScope.fromLoadcase), getAnalysisFromLoadcase(rangeScope.toLoadcase)))
					{
						messages.Add((MessageSeverity.Error, $"Load assignment scope error: range of loadcases from {rangeScope.fromLoadcase} to {rangeScope.toLoadcase} are not in the same analysis."));
						fail = true;
					}
				}
				return !fail;
			}

			// Any other scope type is rejected with an exception rather than reported as an
			// invalid scope.
			throw new Exception("Unexpected type of loadcase assignment scope.");
		}
	}
}
