/*
 * Turns the attribute-related contents of a LANRITORModelData into script lines (set, call and
 * redim statements) and appends them to a StringBuilder shared with the caller. Each public or
 * internal write method handles one kind of attribute: geometric attributes and sections,
 * materials, analyses with loadcases, tendon profiles, custom attributes, supports, loads, line,
 * surface and volume meshes, rigid links, and activate/deactivate. These methods hand each single
 * item to a private helper. The script variables these lines create are named by
 * LANRITORVariableNames and are used again by later lines, so the order in which the caller
 * invokes the write methods becomes the order of the script. Many writers append nothing, not even
 * a header, when their collection is empty, and an unexpected subtype throws after earlier lines
 * have already been appended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BIMExport.LANRITORModelObjects;

using BIMExport.Common;
using BIMExport.Common.Enums;
using BIMExport.LANRITORWrite;

namespace BIMExport.LANRITORWrite
{
    /// <summary>
    /// Its only state is the two references passed to the constructor and a fixed lookup table, so
    /// one instance can write every attribute section of one script, each call appending to the
    /// same builder.
    /// </summary>
    internal class AttributeWriter
    {
        /// <summary>
        /// Read by every writer. analysisCategory also selects the rigid link element, and unitSet
        /// and analysisCategory are copied into the temporary model data built for arbitrary
        /// sections.
        /// </summary>
        protected LANRITORModelData m_lanritorModelData;
        /// <summary>
        /// Receives every generated line. It is also handed to the MemberWriter created for
        /// arbitrary sections, so that writer's output lands in the same place in the script.
        /// </summary>
        protected StringBuilder m_sb;

        /// <summary>
        /// Maps each analysis category to the element name passed to createPointMeshElementAttr. A
        /// category outside these four keys makes the indexer in
        /// writeLANRITORForRigidLinkPointMeshAttribute throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<LANRITORAnalysisCategory, string> m_rigidLinkElementPerAnalysisCategory = new Dictionary<LANRITORAnalysisCategory, string>()
        {
            { LANRITORAnalysisCategory.Structural3D, "JSH4"},
            { LANRITORAnalysisCategory.Structural2DGrillagePlate, "JF3"},
            { LANRITORAnalysisCategory.Structural2DInplane, "JPH3"},
            { LANRITORAnalysisCategory.Structural2DAxisymmetric, "JAX3"}
        };

        /// <summary>
        /// Stores both references as given, without null checks, so a null argument only fails when
        /// a write method first uses it.
        /// </summary>
        public AttributeWriter(LANRITORModelData lanritorModelData, StringBuilder stringBuilder)
        {
            m_lanritorModelData = lanritorModelData;
            m_sb = stringBuilder;
        }

        /// <summary>
        /// For each surface geometric attribute, creates a geometric surface under its
        /// AttributeNames name, bound to its LANRITORVariableNames variable, and then sets
        /// thickness followed by eccentricity.
        /// </summary>
        public void writeLANRITORForSurfaceGeometricAttributes()
        {
            // An empty list returns before the header, so no stray section comment appears in the
            // script.
            if (!m_lanritorModelData.surfaceGeometricAttributes.Any())
            {
                return;
            }

            // The leading apostrophe makes this a script comment line, and the surrounding \r\n
            // pairs put blank lines around it. The other section headers in this class follow the
            // same pattern.
            m_sb.AppendLine("\r\n' Create surface geometric attributes\r\n");

            foreach (LANRITORGeometricSurface gs in m_lanritorModelData.surfaceGeometricAttributes)
            {
                string varName = LANRITORVariableNames.geometricAttributeName(gs);
                string attrName = AttributeNames.geometricSurfaceAttributeName(gs);
                m_sb.AppendLine("set " + varName + " = database.createGeometricSurface(\"" + attrName + "\")");
                // Example: thickness 0.25 and eccentricity 0 give "call <var>.setSurface(0.25,
                // 0)".
                m_sb.AppendLine(String.Format("call {0}.setSurface({1}, {2})", varName, gs.thickness, gs.eccentricity));
            }
        }

        /// <summary>
        /// Routes each line attribute by its concrete type. Unfleshed and empty attributes carry
        /// their own beam values and need no section. Every other attribute first has its section
        /// definitions written, then the attribute that refers to them.
        /// </summary>
        public void writeLANRITORForGeometricAttributes()
        {
            if (!m_lanritorModelData.geometricAttributes.Any())
            {
                return;
            }

            m_sb.AppendLine("\r\n' Create geometric attributes\r\n");

            foreach (LANRITORGeometricLine gattr in m_lanritorModelData.geometricAttributes)
            {
                // The unfleshed and empty helpers write only a geometric line with explicit
                // setBeam values, so no section lines are produced for these types.
                if (gattr is LANRITORGeometricUnfleshed)
                {
                    writeLANRITORForUnfleshedGeometricAttribute(gattr as LANRITORGeometricUnfleshed);
                }
                else if (gattr is LANRITORGeometricEmpty)
                {
                    writeLANRITORForEmptyGeometricAttribute(gattr as LANRITORGeometricEmpty);
                }
                else
                {
                    // Sections must come first. writeLANRITORForGeometricAttribute refers to
                    // utility sections by name, and an arbitrary section's lines assign the
                    // centroidCoords script variable that the fibre line of the attribute reads.
                    writeLANRITORForSectionAttribute(gattr.startSection);
                    if (gattr.startSection.id != gattr.endSection.id)
                    {
                        // Avoids writing duplicate section parameters when both sections are the same section
                        writeLANRITORForSectionAttribute(gattr.endSection);
                    }
                    writeLANRITORForGeometricAttribute(gattr);
                }
            }
        }

        /// <summary>
        /// Writes the script definition of one section. Arbitrary and parametric sections produce
        /// lines here, library sections produce none, and any other subtype throws.
        /// </summary>
        public void writeLANRITORForSectionAttribute(LANRITORSection section)
        {
            if (section is LANRITORArbitrarySection)
            {
                writeLANRITORForArbitrarySectionAttribute(section as LANRITORArbitrarySection);
            }
            else if (section is LANRITORParametricSection)
            {
                writeLANRITORForParametricSectionAttribute(section as LANRITORParametricSection);
            }
            else if (section is LANRITORLibrarySection)
            {
                // Library sections are written inline with the geometric attribute 
            }
            else
            {
                // Lines already appended for earlier attributes stay in the builder when this
                // throws.
                throw new Exception("Unexpected LANRITOR section type.");
            }
        }

        /// <summary>
        /// Writes one attribute per material, choosing the helper with a type switch. Cases are
        /// tested top to bottom, and an unlisted material type throws.
        /// </summary>
        public void writeLANRITORForMaterialAttributes()
        {
            if (!m_lanritorModelData.materials.Any())
            {
                return;
            }

            // Like the other headers, this is written only when at least one material exists.
            m_sb.AppendLine("\r\n' Create material attributes\r\n");

            foreach (LANRITORUniqueIdObject mat in m_lanritorModelData.materials)
            {
                switch (mat)
                {
                    case LANRITORIsotropicMaterial im:
                        writeLANRITORForIsotropicMaterialAttribute(im);
                        break;
                    case LANRITOROrthotropicMaterial om:
                        writeLANRITORForOrthotropicMaterialAttribute(om);
                        break;
                    case LANRITORLibraryMaterial lm:
                        writeLANRITORForLibraryMaterialAttribute(lm);
                        break;
                    default:
                        throw new Exception("Unexpected LANRITOR material type.");
                }
            }
        }

        /// <summary>
        /// For each analysis, writes the analysis block (optionally guarded against an existing
        /// analysis of the same name), then each of its loadcases, then the auto-gravity setting.
        /// The settings flags decide whether existing analyses and loadsets are kept or created
        /// again.
        /// </summary>
        internal void writeLANRITORForAnalysesLoadcases(LANRITORWriterSettings settings)
        {
            if (!m_lanritorModelData.analyses.Any())
            {
                return;
            }

            m_sb.AppendLine("\r\n' Create analyses and their loadcases\r\n");

            foreach (var analysis in m_lanritorModelData.analyses)
            {
                // With overwriting off, the creation and configuration lines are wrapped in an
                // if-not-exists block closed by the matching "end if" below, so an analysis of the
                // same name already in the database is left alone.
                if (!settings.overwriteExistingAnalyses)
                {
                    m_sb.AppendLine($"if not database.existsAnalysis(\"{analysis.name}\") then");
                }
                
                // Every analysis is bound to the same script variable "analysis", so each
                // following call applies to the analysis created most recently.
                m_sb.AppendLine($"set analysis = database.createAnalysisStructural(\"{analysis.name}\", false, \"Nonlinear and transient\")");
                m_sb.AppendLine($"call analysis.setCoupled(false)");

                // An analysis becomes the base only when baseAnalysis is set and the names match
                // exactly. string.Equals is ordinal and case-sensitive, so "Stage 1" does not
                // match "stage 1", and the non-base branch is written instead.
                if (!string.IsNullOrEmpty(m_lanritorModelData.baseAnalysis) && analysis.name.Equals(m_lanritorModelData.baseAnalysis))
                {
                    m_sb.AppendLine($"call analysis.setAsBase()");
                }                
                else
                {
                    // Non-base analyses get this fixed sequence of inheritance, starting mesh and
                    // output group settings, written in this order.
                    m_sb.AppendLine($"call analysis.setInheritFromBase(\"None\")");
                    m_sb.AppendLine($"call analysis.setInheritFromBase(\"All\")");
                    m_sb.AppendLine($"call analysis.setUndeformedMeshStart()");
                    m_sb.AppendLine($"call analysis.setSelectedResultsGroup(\"all\")");                    
                    m_sb.AppendLine($"call analysis.setSelectedElementOutputGroup(\"all\")");
                    m_sb.AppendLine($"call analysis.setSelectedNodeOutputGroup(\"all\")");
                }

                if (!settings.overwriteExistingAnalyses)
                {
                    m_sb.AppendLine("end if");
                }

                // The check runs after the analysis lines were appended, so the exception leaves a
                // partly written block in the builder.
                if (analysis.loadcases.Count == 0)
                {
                    throw new RestrictedByLANRITORException("Analyses must have at least 1 loadcase");
                }

                foreach (var loadcase in analysis.loadcases)
                {
                    // In the guarded form, an existing loadset with the same name is fetched with
                    // getLoadset instead of being created. Both branches leave the script variable
                    // "loadcase" pointing at the loadset that the gravity and control lines below
                    // configure.
                    if (!settings.overwriteExistingLoadcases)
                    {
                        m_sb.AppendLine($"if not database.existsLoadset(\"{loadcase.name}\") then");
                        m_sb.AppendLine($"set loadcase = database.createLoadcase(\"{loadcase.name}\", \"{analysis.name}\")");
                        m_sb.AppendLine($"else");
                        m_sb.AppendLine($"set loadcase = database.getLoadset(\"{loadcase.name}\")");
                        m_sb.AppendLine($"end if");
                    }
                    else
                    {
                        // With overwriting on, the loadcase is created without any existence
                        // check, in the named analysis.
                        m_sb.AppendLine($"set loadcase = database.createLoadcase(\"{loadcase.name}\", \"{analysis.name}\")");
                    }

                    // The gravity factor is written only when gravity is enabled. Otherwise
                    // gravity is switched off explicitly.
                    if (loadcase.hasGravity)
                    {
                        m_sb.AppendLine($"call loadcase.addGravity(true)");
                        m_sb.AppendLine(String.Format("call loadcase.setGravityFactor({0})", loadcase.gravityFactor));
                    }
                    else
                    {
                        m_sb.AppendLine($"call loadcase.addGravity(false)");
                    }

                    // The test is on controlLANRITOR, but the text written comes from
                    // getControlLANRITORForScript. It is bracketed by two comment lines so the
                    // block can be found in the script.
                    if (!string.IsNullOrEmpty(loadcase.controlLANRITOR))
                    {
                        m_sb.AppendLine($"' Start loadcase controls");
                        m_sb.AppendLine(loadcase.getControlLANRITORForScript());
                        m_sb.AppendLine($"' End loadcase controls");
                    }
                }

                // Auto gravity is set once per analysis, after all of its loadcases, and is
                // referred to by the analysis name.
                if (analysis.hasGravity)
                {
                    m_sb.AppendLine($"call database.setAutoGravity(true, \"{analysis.name}\")");
                }
            }
        }

        /// <summary>
        /// Has no empty check, so the header is always written. For each profile, the method
        /// creates the attribute, resets its definition with fixed facet, smoothing and fillet
        /// settings, and marks it non-local. It then builds a temporary curve, updates the profile
        /// from that line's ID, and deletes the line and its points.
        /// </summary>
        internal void writeLANRITORForTendonProfiles()
        {
            m_sb.AppendLine("\r\n' Create tendon profiles\r\n" );
            foreach (LANRITORTendonProfile tendonProfile in m_lanritorModelData.tendonProfiles)
            {
                // The line variable name takes no argument, so every profile reuses the same
                // script variable. Each iteration has finished with it, and deleted the line,
                // before the next one assigns it again.
                var varNameOfLine = LANRITORVariableNames.tendonProfileLineName();
                var varNameOfTendonProfileAttr = LANRITORVariableNames.tendonProfileName(tendonProfile);
                var nameOfTendonProfileAttr = AttributeNames.tendonProfileName(tendonProfile);

                m_sb.AppendLine();
                m_sb.AppendLine("set " + varNameOfTendonProfileAttr + " = database.createTendonProfile(\"" + nameOfTendonProfileAttr + "\")");
                m_sb.AppendLine($"call {varNameOfTendonProfileAttr}.getDefn().deleteAllLines()");
                // These definition settings are identical for every profile. Only the name and the
                // curve differ between profiles.
                m_sb.AppendLine($"call {varNameOfTendonProfileAttr}.getDefn().setFacetData(20, 6, -1.0, 3.0, -1.0)");
                m_sb.AppendLine($"call {varNameOfTendonProfileAttr}.getDefn().setSmoothing(false)");
                m_sb.AppendLine($"call {varNameOfTendonProfileAttr}.getDefn().setFilletType(0, true)");
                m_sb.AppendLine($"call {varNameOfTendonProfileAttr}.setLocal(false)");

                // The tendon line lies in the global system (the profile is not local), as the
                // members' lines do.
                m_sb.AppendLine(CommonWriterMethods.getLANRITORToCreateCurve(tendonProfile.curve.getTranslated(), varNameOfLine));
                // The ID variable name is the line variable name with "id" appended. For example,
                // a line variable "tl" would give "tlid".
                var varOfTendonPosId = varNameOfLine + "id";
                m_sb.AppendLine($"{varOfTendonPosId} = {varNameOfLine}.getID()");

                // CStr converts the numeric ID to a string before it is passed to
                // updateFromTendonLine.
                m_sb.AppendLine($"call {varNameOfTendonProfileAttr}.updateFromTendonLine(CStr({varOfTendonPosId}))");
                m_sb.AppendLine();
                // The temporary set gathers the construction line, and addLOF extends it before
                // the lines and points are deleted, so the helper geometry does not remain in the
                // model once the profile has taken its shape from it.
                m_sb.AppendLine("set tempSetA = newObjectSet()");
                m_sb.AppendLine("call tempSetA.add(" + varNameOfLine + ")");

                m_sb.AppendLine("call tempSetA.addLOF()");
                m_sb.AppendLine("call tempSetA.Delete(\"Line\")");
                m_sb.AppendLine("call tempSetA.Delete(\"Point\")");
                // Releases the temporary set, so the next profile starts from a fresh
                // newObjectSet().
                m_sb.AppendLine("set tempSetA = nothing");
            }
        }
        
        /// <summary>
        /// Each custom attribute supplies its own definition text. This method only provides the
        /// variable name derived from the attribute's id.
        /// </summary>
        internal void writeLANRITORForCustomAttributes()
        {
            if (!m_lanritorModelData.customAttributes.Any())
            {
                return;
            }

            m_sb.AppendLine("\r\n' Create custom attributes\r\n");

            foreach (LANRITORCustomAttribute ca in m_lanritorModelData.customAttributes)
            {
                m_sb.AppendLine(ca.getDefinitionLANRITORForScript(LANRITORVariableNames.customAttributeName(ca.id)));
            }
        }

        /// <summary>
        /// Has no header and no empty check. Each support is validated just before it is written,
        /// so a bad id throws after earlier supports have already been appended.
        /// </summary>
        public void writeLANRITORForSupportAttributes()
        {
            foreach (LANRITORSupport lanritorSupport in m_lanritorModelData.supports)
            {
                // A negative id is treated as "not assigned", which the exception message tells
                // the caller to fix with setId().
                if (lanritorSupport.id < 0)
                {
                    throw new Exception("Support has no model data id. Use setId() with an appropriate id.");
                }
                writeLANRITORForSupportAttribute(lanritorSupport);
            }
        }

        /// <summary>
        /// Writes every load in list order. The per-type choice, and the exception for unsupported
        /// types, are in writeLANRITORForLoadAttribute.
        /// </summary>
        public void writeLANRITORForLoadAttributes()
        {
            foreach (LANRITORLoad lanritorLoad in m_lanritorModelData.loads)
            {
                writeLANRITORForLoadAttribute(lanritorLoad);
            }
        }

        /// <summary>
        /// Takes only the line meshes from the mixed meshes list and orders them by type, then by
        /// elementOrder. Because OrderBy is stable, ties keep their list order, and the script
        /// order does not depend on how the line meshes were interleaved with other meshes.
        /// </summary>
        public void writeLANRITORForLineMeshAttributes()
        {
            var lineMeshes = m_lanritorModelData.meshes
                .Where(m => m is LANRITORLineMesh)
                .Cast<LANRITORLineMesh>()
                .OrderBy(mesh => mesh.type)
                .ThenBy(mesh => mesh.elementOrder);

            // The query is deferred, so Any() and the foreach each run it. No header is written
            // when there are no line meshes.
            if (!lineMeshes.Any())
            {
                return;
            }

            m_sb.AppendLine("\r\n' Create line mesh attributes\r\n");

            foreach (LANRITORLineMesh lineMesh in lineMeshes)
            {
                writeLANRITORForLineMeshAttribute(lineMesh);
            }
        }

        /// <summary>
        /// Volume meshes are filtered and sorted like the line meshes, with shape as an extra key
        /// between type and elementOrder.
        /// </summary>
        public void writeLANRITORForVolumeMeshAttributes()
        {
            var volMeshes = m_lanritorModelData.meshes
                .Where(m => m is LANRITORVolumeMesh)
                .Cast<LANRITORVolumeMesh>()
                .OrderBy(mesh => mesh.type)
                .ThenBy(mesh => mesh.shape)
                .ThenBy(mesh => mesh.elementOrder);

            if (!volMeshes.Any())
            {
                return;
            }

            m_sb.AppendLine("\r\n' Create volume mesh attributes\r\n");

            foreach (var volMesh in volMeshes)
            {
                string varName = LANRITORVariableNames.volumeMeshAttributeName(volMesh.id);
                string attrName = AttributeNames.volumeMeshAttributeName(volMesh);
                string elemTypeShort = volMesh.elementShortName;

                m_sb.AppendLine("set " + varName + " = database.createMeshVolume(\"" + attrName + "\")");

                // Irregular meshes get only setIrregular, with the element size and a fixed final
                // 0.0. Regular meshes get setRegular followed by allowIrregular set to false.
                if (volMesh.isIrregularMesh)
                {
                    m_sb.AppendLine(String.Format("call {0}.setIrregular(\"{1}\", {2}, 0.0)", varName, elemTypeShort, volMesh.irregularMeshElementSize));
                }
                else
                {
                    // Automatic spacing passes zero for all three division counts, with
                    // allowTransitionPattern as the last argument. Divisions passes the X, Y and Z
                    // counts and false. Example: 4, 2, 1 gives setRegular("<elem>", 4, 2, 1,
                    // false).
                    if (volMesh.spacing.type == VolumeMeshSpacing.Automatic)
                    {
                        m_sb.AppendLine(String.Format("call {0}.setRegular(\"{1}\", 0, 0, 0, {2})", varName, elemTypeShort, volMesh.spacing.allowTransitionPattern));
                    }
                    else if (volMesh.spacing.type == VolumeMeshSpacing.Divisions)
                    {
                        m_sb.AppendLine(String.Format("call {0}.setRegular(\"{1}\", {2}, {3}, {4}, false)", 
                            varName, elemTypeShort, volMesh.spacing.divisionsX, volMesh.spacing.divisionsY, volMesh.spacing.divisionsZ));
                    }
                    else
                    {
                        // The createMeshVolume line for this mesh has already been appended when
                        // this throws.
                        throw new NotSupportedException("Unexpected mesh spacing type.");
                    }

                    m_sb.AppendLine("call " + varName + ".setValue(\"allowIrregular\", false)");
                }
            }
        }

        /// <summary>
        /// Writes three parts in this order: the point mesh, then the joint material (only when
        /// canCalculateRigidLinkProperties is set), then the joint geometric attribute.
        /// </summary>
        public void writeLANRITORForRigidLinkAttributes()
        {
            writeLANRITORForRigidLinkPointMeshAttribute();

            if (m_lanritorModelData.canCalculateRigidLinkProperties)
            {
                writeLANRITORForRigidLinkMaterialAttribute();
            }

            writeLANRITORForRigidLinkGeometricAttribute();
        }

        /// <summary>
        /// The header is always written, even with no attributes, and unlike the other headers it
        /// has no surrounding blank lines. Each attribute is created as an activate or a
        /// deactivate. Any other type throws.
        /// </summary>
        internal void writeLANRITORForActivateDeactivateAttributes()
        {
            m_sb.AppendLine("' Create activate/deactivate attributes");
            foreach (LANRITORAttribute lanritorAttribute in m_lanritorModelData.activateDeactivateAttributes)
            {
                string varName = LANRITORVariableNames.activateDeactivateName(lanritorAttribute);
                string attrName = AttributeNames.activateDeactivateName(lanritorAttribute);

                if (lanritorAttribute is LANRITORActivate)
                {
                    m_sb.AppendLine("set " + varName + " = database.createActivate(\"" + attrName + "\")");
                    // Activate attributes always get processConstraintEquations(true). No
                    // per-attribute values are used.
                    m_sb.AppendLine($"call {varName}.processConstraintEquations(true)");
                }
                else if (lanritorAttribute is LANRITORDeactivate)
                {
                    m_sb.AppendLine("set " + varName + " = database.createDeactivate(\"" + attrName + "\")");
                    // Deactivate attributes always get the same fixed setDeactivate arguments.
                    m_sb.AppendLine($"call {varName}.setDeactivate(\"activeMesh\", 100.0, 1.0E-6)");
                }
                else
                {
                    throw new Exception("Unexpected activate/deactivate attribute.");
                }
            }
        }
        #region Private methods

        /// <summary>
        /// Creates one line mesh, sets its spacing, then writes either explicit end releases or a
        /// single "same as start" flag.
        /// </summary>
        private void writeLANRITORForLineMeshAttribute(LANRITORLineMesh lineMesh)
        {
            string varName = LANRITORVariableNames.lineMeshAttributeName(lineMesh.id);
            string attrName = AttributeNames.lineMeshAttributeName(lineMesh);
            string elemTypeShort = lineMesh.elementShortName;
            m_sb.AppendLine("set " + varName + " = database.createMeshLine(\"" + attrName + "\")");

            // Default writes setNumber with 0 and uniform spacing. Divisions writes setSpacing
            // plus one addSpacing row and uniform spacing. ElementLength writes setSize, an
            // addSpacing row and irregular spacing. A spacing type not listed here writes no
            // spacing lines and does not throw.
            if (lineMesh.spacing.type == LineMeshSpacing.Default)
            {
                m_sb.AppendLine("call " + varName + ".setNumber(\"" + elemTypeShort + "\", 0)");
                m_sb.AppendLine("call " + varName + ".setValue(\"uiSpacing\", \"uniform\")");
            }
            else if (lineMesh.spacing.type == LineMeshSpacing.Divisions)
            {
                m_sb.AppendLine("call " + varName + ".setSpacing(\"" + elemTypeShort + "\")");
                m_sb.AppendLine($"call {varName}.addSpacing({lineMesh.spacing.divisions}, 1.0)");
                m_sb.AppendLine("call " + varName + ".setValue(\"uiSpacing\", \"uniform\")");
            }
            else if (lineMesh.spacing.type == LineMeshSpacing.ElementLength)
            {
                m_sb.AppendLine($"call {varName}.setSize(\"{elemTypeShort}\", {lineMesh.spacing.elementLength})");
                m_sb.AppendLine($"call {varName}.addSpacing({lineMesh.spacing.divisions}, 1.0)");
                m_sb.AppendLine("call " + varName + ".setValue(\"uiSpacing\", \"irregular\")");
            }

            // Start and end conditions are walked independently. Fixed entries are skipped, and
            // any other entry writes one setEndRelease. Example: start types [Fixed, Free, Spring]
            // with value 500 at index 2 write a "free" release for index 1 and "spring", 500 for
            // index 2.
            if (lineMesh.hasActiveReleases)
            {
                // endConditionTypes and partialFixityOrSpringValues are read with the same index,
                // so the values array must be at least as long as the types array.
                for (int i = 0; i < lineMesh.startEndConditions.endConditionTypes.Length; i++)
                {
                    if (lineMesh.startEndConditions.endConditionTypes[i] != EndConditionType.Fixed)
                    {
                        var endConditionValueString = getEndConditionsLANRITORString(
                            lineMesh.startEndConditions.endConditionTypes[i], lineMesh.startEndConditions.partialFixityOrSpringValues[i]);
                        m_sb.AppendLine("call " + varName + ".setEndRelease(\"Start\", \"" + CommonWriterMethods.getReleaseStringFor(i) + "\", " + endConditionValueString + ")");
                    }
                }

                for (int i = 0; i < lineMesh.endEndConditions.endConditionTypes.Length; i++)
                {
                    if (lineMesh.endEndConditions.endConditionTypes[i] != EndConditionType.Fixed)
                    {
                        var endConditionValueString = getEndConditionsLANRITORString(
                            lineMesh.endEndConditions.endConditionTypes[i], lineMesh.endEndConditions.partialFixityOrSpringValues[i]);
                        m_sb.AppendLine("call " + varName + ".setEndRelease(\"End\", \"" + CommonWriterMethods.getReleaseStringFor(i) + "\", " + endConditionValueString + ")");
                    }
                }
            }
            else
            {
                // Without active releases, the mesh only declares its end releases equal to the
                // start ones.
                m_sb.AppendLine($"call {varName}.setEndReleasesSameAsStart(true)");
            }
        }

        /// <summary>
        /// Writes a single rigid link point mesh. Its element name comes from the analysis category
        /// through m_rigidLinkElementPerAnalysisCategory.
        /// </summary>
        private void writeLANRITORForRigidLinkPointMeshAttribute()
        {
            string varNameOfPointMesh = LANRITORVariableNames.rigidLinkMeshAttributeName();
            string nameOfPointMesh = AttributeNames.rigidLinkMeshAttributeName();

            m_sb.AppendLine("\r\n' Create rigid link point mesh attribute\r\n");
            // Throws KeyNotFoundException if the model's analysisCategory is not one of the four
            // mapped categories.
            m_sb.AppendLine("set " + varNameOfPointMesh + " = database.createPointMeshElementAttr(\"" + nameOfPointMesh + "\", \"" + m_rigidLinkElementPerAnalysisCategory[m_lanritorModelData.analysisCategory] + "\")");
        }

        /// <summary>
        /// Surface meshes are filtered and sorted like volume meshes: by type, then shape, then
        /// elementOrder.
        /// </summary>
        public void writeLANRITORForSurfaceMeshAttributes()
        {
            var surfaceMeshes = m_lanritorModelData.meshes
                .Where(m => m is LANRITORSurfaceMesh)
                .Cast<LANRITORSurfaceMesh>()
                .OrderBy(mesh => mesh.type)
                .ThenBy(mesh => mesh.shape)
                .ThenBy(mesh => mesh.elementOrder);

            if (!surfaceMeshes.Any())
            {
                return;
            }

            m_sb.AppendLine("\r\n' Create surface mesh attributes\r\n");

            foreach (LANRITORSurfaceMesh surfMesh in surfaceMeshes)
            {
                string varName = LANRITORVariableNames.surfaceMeshAttributeName(surfMesh.id);
                string attrName = AttributeNames.surfaceMeshAttributeName(surfMesh);
                string elemTypeShort = surfMesh.elementShortName;

                m_sb.AppendLine("set " + varName + " = database.createMeshSurface(\"" + attrName + "\")");

                if (surfMesh.isIrregularMesh)
                {
                    // Irregular meshes use the stored element size, with the trailing arguments
                    // fixed at 30.0, 1.1 and 0.0.
                    m_sb.AppendLine(String.Format("call {0}.setIrregular(\"{1}\", {2}, 30.0, 1.1, 0.0)", varName, elemTypeShort, surfMesh.irregularMeshElementSize));
                }
                else
                {
                    if (surfMesh.spacing.type == SurfaceMeshSpacing.Automatic)
                    {
                        // Automatic passes zeros for both counts. Divisions passes
                        // spacing.divisions as both count arguments. ElementSize switches to
                        // setRegularSize. Any other type writes no regular call, but the
                        // allowIrregular line below is still written.
                        m_sb.AppendLine("call " + varName + ".setRegular(\"" + elemTypeShort + "\", 0, 0, true)");
                    }
                    else if (surfMesh.spacing.type == SurfaceMeshSpacing.Divisions)
                    {
                        m_sb.AppendLine(String.Format("call {0}.setRegular(\"{1}\", {2}, {3}, true)",
                            varName, elemTypeShort, surfMesh.spacing.divisions, surfMesh.spacing.divisions));
                    }
                    else if (surfMesh.spacing.type == SurfaceMeshSpacing.ElementSize)
                    {
                        m_sb.AppendLine(String.Format("call {0}.setRegularSize(\"{1}\", {2}, true)",
                            varName, elemTypeShort, surfMesh.spacing.elementSize));
                    }

                    // For regular meshes the allowIrregular value is always written explicitly,
                    // whether it is true or false.
                    if (surfMesh.spacing.allowIrregular)
                    {
                        m_sb.AppendLine("call " + varName + ".setValue(\"allowIrregular\", true)");
                    }
                    else
                    {
                        m_sb.AppendLine("call " + varName + ".setValue(\"allowIrregular\", false)");
                    }
                }
            }
        }

        /// <summary>
        /// Writes one beam geometric line. A tapered attribute gets two sections, the start section
        /// goes in slot 0 and the end section in slot 1, and alignment is set. Then either a
        /// fibre-based eccentricity is written (arbitrary sections moved to the origin), or the
        /// ez/ey offsets.
        /// </summary>
        private void writeLANRITORForGeometricAttribute(LANRITORGeometricLine geometricAttribute)
        {
            string varNameOfGeometricAttribute = LANRITORVariableNames.geometricAttributeName(geometricAttribute);
            string nameOfGeometricAttribute = AttributeNames.geometricLineAttributeName(geometricAttribute);

            m_sb.AppendLine("set " + varNameOfGeometricAttribute + " = database.createGeometricLine(\"" + nameOfGeometricAttribute + "\")");
            m_sb.AppendLine("call " + varNameOfGeometricAttribute + ".setValue(\"elementType\", \"3D Thick Beam\")");

            if (geometricAttribute.isTapered)
            {
                // Tapered attributes declare two sections, interpolated through the section
                // calculator, before either section is assigned.
                m_sb.AppendLine("call " + varNameOfGeometricAttribute + ".setNumberOfSections(2)");
                m_sb.AppendLine("call " + varNameOfGeometricAttribute + ".setValue(\"interpMethod\", \"Use Section Calculator\")");
            }

            // A library section is referenced by country, category and type. Any other section
            // refers, under the "Utilities" category, to the name from
            // AttributeNames.sectionUtilityName. This is the same function the parametric and
            // arbitrary section writers use to name what they create, so the two names match.
            LANRITORLibrarySection libSection = geometricAttribute.startSection as LANRITORLibrarySection;
            if (libSection != null)
            {
                m_sb.AppendLine("call " + varNameOfGeometricAttribute + ".setFromLibrary(\"" + libSection.country + "\", \"" + libSection.category + "\", \"" + libSection.type + "\", 0, 0, 0)");
            }
            else
            {
                var sectionNameStart = AttributeNames.sectionUtilityName(geometricAttribute.startSection);
                m_sb.AppendLine("call " + varNameOfGeometricAttribute + ".setFromLibrary(\"Utilities\", \"\", \"" + sectionNameStart + "\", 0, 0, 0)");
            }

            // The end section is used only for tapered attributes, and its setFromLibrary call
            // ends in 1 where the start section's call ends in 0.
            if (geometricAttribute.isTapered)
            {
                LANRITORLibrarySection libSectionEnd = geometricAttribute.endSection as LANRITORLibrarySection;
                if (libSectionEnd != null)
                {
                    m_sb.AppendLine("call " + varNameOfGeometricAttribute + ".setFromLibrary(\"" + libSectionEnd.country + "\", \"" + libSectionEnd.category + "\", \"" + libSectionEnd.type + "\", 0, 0, 1)");
                }
                else
                {
                    var sectionNameEnd = AttributeNames.sectionUtilityName(geometricAttribute.endSection);
                    m_sb.AppendLine("call " + varNameOfGeometricAttribute + ".setFromLibrary(\"Utilities\", \"\", \"" + sectionNameEnd + "\", 0, 0, 1)");
                }

                m_sb.AppendLine($"call {varNameOfGeometricAttribute}.setVerticalAlignment(\"CenterToCenter\")");
                m_sb.AppendLine($"call {varNameOfGeometricAttribute}.setHorizontalAlignment(\"CenterToCenter\")");
                m_sb.AppendLine("call " + varNameOfGeometricAttribute + ".setAlignmentSection(0)");
            }

            // Only the start section is checked. The fibre position (-centroidCoords(1),
            // centroidCoords(0)) reads the script variable assigned by the arbitrary section
            // lines, which writeLANRITORForGeometricAttributes emits just before this attribute.
            var arbSection = geometricAttribute.startSection as LANRITORArbitrarySection;
            if (arbSection != null && arbSection.moveCenterlineToOrigin)
            {
                // Note: match the default fibre names from MIDAS
                m_sb.AppendLine($"call {varNameOfGeometricAttribute}.addFibre(\"Top of deck\", -centroidCoords(1), centroidCoords(0), 0, true, \"normal\")");
                m_sb.AppendLine($"call {varNameOfGeometricAttribute}.setEccentricityOrigin(\"Fibre\", \"Fibre\", \"Top of deck\", \"Top of deck\")");
                // Returning here means ez and ey offsets are never written for attributes whose
                // arbitrary section has moveCenterlineToOrigin set.
                return;
            }

            // Offsets are written only when they differ from exactly 0.0, and the value is passed
            // as a quoted string. Example: ez 0.15 gives setValue("ez0", "0.15", 0).
            if (geometricAttribute.ez != 0.0)
            {
                // Set member offset (in LANRITOR this is set in the geometric attribute)
                m_sb.AppendLine($"call {varNameOfGeometricAttribute}.setValue(\"ez0\", \"{geometricAttribute.ez}\", 0)");
            }
            if (geometricAttribute.ey != 0.0)
            {
                m_sb.AppendLine($"call {varNameOfGeometricAttribute}.setValue(\"ey0\", \"{geometricAttribute.ey}\", 0)");
            }
        }

        /// <summary>
        /// Creates a parametric section, sets its type, fills the script arrays names and values
        /// with one entry per section parameter, passes them to setDimensions, erases them, and
        /// files the section under a tree location built from the type string.
        /// </summary>
        private void writeLANRITORForParametricSectionAttribute(LANRITORParametricSection section)
        {
            var varNameOfSectionUtility = LANRITORVariableNames.parametricSectionUtilityName(section.id);
            string nameOfSectionUtility = AttributeNames.sectionUtilityName(section);

            m_sb.AppendLine("\r\n' Create parametric section attribute\r\n");
            m_sb.AppendLine("set " + varNameOfSectionUtility + " = database.createParametricSection(\"" + nameOfSectionUtility + "\")");

            m_sb.AppendLine("call " + varNameOfSectionUtility + ".setType(\"" + section.typeString + "\")");

            // A script redim bound is the last index, not the size, so expectedParametersCount 4
            // gives redim names(3), which holds indices 0 to 3.
            m_sb.AppendLine(string.Format("redim names({0})", section.expectedParametersCount - 1));
            m_sb.AppendLine(string.Format("redim values({0})", section.expectedParametersCount - 1));

            for (int i = 0; i < section.sectionParameters.Count; ++i)
            {
                LANRITORParametricSectionParameter param = section.sectionParameters[i];

                // param.type is written through its string form as the dimension name, and the
                // value at the same index holds its number.
                m_sb.AppendLine(string.Format("names({0}) = \"{1}\"", i, param.type));
                m_sb.AppendLine(string.Format("values({0}) = {1}", i, param.value));
            }

            m_sb.AppendLine("call " + varNameOfSectionUtility + ".setDimensions(names, values)");
            // The arrays are cleared after use. The next parametric section redims them again
            // before filling them.
            m_sb.AppendLine("erase names");
            m_sb.AppendLine("erase values");
            // The tree location appends " Sections" to the type string, so a typeString of "I" is
            // filed under "I Sections".
            m_sb.AppendLine("call " + varNameOfSectionUtility + ".setTreeLocation(\"" + section.typeString + " Sections\")");
        }

        /// <summary>
        /// Converts the section's outline into script geometry. It uses a temporary model data and
        /// a MemberWriter, both writing into the same builder. It then emits a call that stores the
        /// section centroid in centroidCoords, followed by the body of the per-section function
        /// that creates the surface and returns that centroid.
        /// </summary>
        private void writeLANRITORForArbitrarySectionAttribute(LANRITORArbitrarySection section)
        {
            // A separate model data keeps the surface member and its features out of the main
            // model's feature database, while the unit set and analysis category stay the same.
            var modelData = new LANRITORModelData(m_lanritorModelData.unitSet, m_lanritorModelData.analysisCategory);
            var lanritorSurfaceMember = modelData.createSurfaceMember(section.sectionGeometry);
            var memberWriter = new MemberWriter(modelData, m_sb, null);

            m_sb.AppendLine("\r\n' Create arbitrary section\r\n");
            // The current db is kept in mainDB and a new database is created in aspcDB. Both are
            // passed to the centroid function called below.
            m_sb.AppendLine("set mainDB = db");
            m_sb.AppendLine("set aspcDB = newASPCDatabase()");

            // Point features are written before line features, so the points exist before the
            // lines that use them.
            foreach (LANRITORPointFeature lanritorPointFeature in modelData.featureDb.pointFeatures)
            {
                memberWriter.writeLANRITORForPointFeature(lanritorPointFeature, false);
            }

            foreach (LANRITORLineFeature lanritorLineFeature in modelData.featureDb.lineFeatures)
            {
                memberWriter.writeLANRITORForLineFeature(lanritorLineFeature, false);
            }

            var secUtilityName = AttributeNames.sectionUtilityName(section);

            // The section id is appended to the function name, so each arbitrary section gets its
            // own function. For example, id 7 gives createSectionSurfaceAndGetCentroid7.
            m_sb.AppendLine(string.Format(
                "centroidCoords = createSectionSurfaceAndGetCentroid{0}(mainDB, aspcDB, \"{1}\")", section.id, secUtilityName));

            // The resource template is formatted with the section id. The surface feature lines
            // that follow form the body between it and the end template.
            m_sb.AppendLine(string.Format(Properties.Resources.LANRITORCreateASPCSectionStart, section.id));
            memberWriter.writeLANRITORForSurfaceFeature(lanritorSurfaceMember.surfaceFeature);
            var varName = LANRITORVariableNames.surfaceName(lanritorSurfaceMember.surfaceFeature);
            // Assigning to the function's own name sets its return value in the script, so
            // centroidCoords receives the surface centroid.
            m_sb.AppendLine(string.Format("    createSectionSurfaceAndGetCentroid{0} = {1}.getCentroid()", section.id, varName));
            m_sb.AppendLine(Properties.Resources.LANRITORCreateASPCSectionEnd);
        }

        /// <summary>
        /// Writes a beam geometric line directly from stored section properties, without any
        /// section utility. The additional properties are written afterwards, one setValue per
        /// entry, under the enum member name of the property.
        /// </summary>
        private void writeLANRITORForUnfleshedGeometricAttribute(LANRITORGeometricUnfleshed geometricAttribute)
        {
            string varNameOfGeometricAttribute = LANRITORVariableNames.geometricAttributeName(geometricAttribute);
            string nameOfGeometricAttribute = AttributeNames.geometricLineAttributeName(geometricAttribute);

            m_sb.AppendLine("set " + varNameOfGeometricAttribute + " = database.createGeometricLine(\"" + nameOfGeometricAttribute + "\")");
            m_sb.AppendLine("call " + varNameOfGeometricAttribute + ".setValue(\"elementType\", \"3D Thick Beam\")");

            // Argument order: A, Iyy, Izz, 0.0, J, Asy, Asz, followed by fixed zeros.
            m_sb.AppendLine(string.Format("call {0}.setBeam({1}, {2}, {3}, 0.0, {4}, {5}, {6}, 0.0, 0.0, 0)",
                varNameOfGeometricAttribute, geometricAttribute.A, geometricAttribute.Iyy, geometricAttribute.Izz,
                geometricAttribute.J, geometricAttribute.Asy, geometricAttribute.Asz));

            for (int i = 0; i < geometricAttribute.additionalProperties.Count; ++i)
            {
                LANRITORGeometricUnfleshedProperty prop = geometricAttribute.additionalProperties[i];
                m_sb.AppendLine(string.Format("call {0}.setValue(\"{1}\", {2}, 0)",
                    varNameOfGeometricAttribute, prop.property.ToString(), prop.value));
            }
        }

        /// <summary>
        /// Writes a beam geometric line whose setBeam arguments are all fixed. Only the names come
        /// from the attribute object.
        /// </summary>
        private void writeLANRITORForEmptyGeometricAttribute(LANRITORGeometricEmpty geometricAttribute)
        {
            string varNameOfGeometricAttribute = LANRITORVariableNames.geometricAttributeName(geometricAttribute);
            string nameOfGeometricAttribute = AttributeNames.geometricLineAttributeName(geometricAttribute);

            m_sb.AppendLine("\r\n' Create empty geometric attribute\r\n");
            m_sb.AppendLine("set " + varNameOfGeometricAttribute + " = database.createGeometricLine(\"" + nameOfGeometricAttribute + "\")");
            m_sb.AppendLine("call " + varNameOfGeometricAttribute + ".setValue(\"elementType\", \"3D Thick Beam\")");
            m_sb.AppendLine("call " + varNameOfGeometricAttribute + ".setBeam(-1, -1, -1, 0.0, -1, -1, -1, 0.0, 0.0, 0)");
        }

        /// <summary>
        /// Writes the single rigid link joint attribute. Its name and variable take no arguments,
        /// so there is one per script.
        /// </summary>
        private void writeLANRITORForRigidLinkGeometricAttribute()
        {
            string varNameOfGeometricAttribute = LANRITORVariableNames.rigidLinkGeometricAttributeName();
            string nameOfGeometricAttribute = AttributeNames.rigidLinkGeometricAttributeName();

            m_sb.AppendLine("\r\n' Create rigid link geometric attribute\r\n");
            m_sb.AppendLine("set " + varNameOfGeometricAttribute + " = database.createGeometricJoint(\"" + nameOfGeometricAttribute + "\")");
            m_sb.AppendLine("call " + varNameOfGeometricAttribute + ".setJoint(0.0, 0.5, 0.5)");
        }

        /// <summary>
        /// Builds the material as one statement. Poisson's ratio and density follow Young's
        /// modulus. Example: E 210000000000, ν 0.3, ρ 7850, α 1.2E-05 append .setValue("alpha",
        /// 1.2E-05, 0) to the create call. An α of zero or less writes no alpha.
        /// </summary>
        private void writeLANRITORForIsotropicMaterialAttribute(LANRITORIsotropicMaterial isotropicMaterial)
        {
            var varNameOfMaterialAttribute = LANRITORVariableNames.materialAttributeName(isotropicMaterial.id);
            string attrName = AttributeNames.materialAttributeName(isotropicMaterial);

            var matString = "set " + varNameOfMaterialAttribute +
                            " = database.createIsotropicMaterial(\"" + attrName + "\"," +
                            string.Format("{0}, {1}, {2})", isotropicMaterial.youngModulus,
                                isotropicMaterial.poisson, isotropicMaterial.density);

            if (isotropicMaterial.thermalExpansionCoefficient > 0)
            {
                matString += string.Format(".setValue(\"alpha\", {0}, 0)", isotropicMaterial.thermalExpansionCoefficient);
            }

            m_sb.AppendLine(matString);
        }

        /// <summary>
        /// Arguments are passed in this order: E.X, E.Y, G.Z, G.X, G.Y, poisson, angle of
        /// orthotropy, density, 0.0. The ax and ay settings are chained on every time, even when
        /// they are zero.
        /// </summary>
        private void writeLANRITORForOrthotropicMaterialAttribute(LANRITOROrthotropicMaterial orthotropicMaterial)
        {
            var varNameOfMaterialAttribute = LANRITORVariableNames.materialAttributeName(orthotropicMaterial.id);
            string attrName = AttributeNames.materialAttributeName(orthotropicMaterial);

            var matString = "set " + varNameOfMaterialAttribute +
                " = database.createOrthotropicThickMaterial(\"" + attrName + "\"," +
                String.Format("{0}, {1}, {2}, ", orthotropicMaterial.youngModulus.X, orthotropicMaterial.youngModulus.Y, orthotropicMaterial.shearModulus.Z) +
                String.Format("{0}, {1}, {2}, ", orthotropicMaterial.shearModulus.X, orthotropicMaterial.shearModulus.Y, orthotropicMaterial.poisson) +
                String.Format("{0}, {1}, 0.0)", orthotropicMaterial.angleOfOrthotropy, orthotropicMaterial.density) +
                string.Format(".setValue(\"ax\", {0}, 0)", orthotropicMaterial.thermalExpansionCoefficient.X) +
                string.Format(".setValue(\"ay\", {0}, 0)", orthotropicMaterial.thermalExpansionCoefficient.Y);

            m_sb.AppendLine(matString);
        }

        /// <summary>
        /// The library material is created through the MaterialLibrary module from type, region,
        /// standard and grade. The variable is then bound by looking up an "Isotropic material"
        /// attribute under the same attrName.
        /// </summary>
        private void writeLANRITORForLibraryMaterialAttribute(LANRITORLibraryMaterial libMat)
        {
            var varNameOfMaterialAttribute = LANRITORVariableNames.materialAttributeName(libMat.id);
            string attrName = AttributeNames.materialAttributeName(libMat);

            m_sb.AppendLine("call getExtModule(\"MaterialLibrary\").createMaterial(\"" + attrName + "\",\"" + libMat.type + "\",\"" + libMat.region + "\",\"" + libMat.standard + "\",\"" + libMat.grade + "\")");
            m_sb.AppendLine("set " + varNameOfMaterialAttribute + " = db.getAttribute(\"Isotropic material\", \"" + attrName + "\")");
        }

        /// <summary>
        /// The formulas below read maxE, maxA, maxI, maxJ and avgL, which none of this method's own
        /// lines assign, so they must already exist in the script when these lines run. Example:
        /// maxE 200, maxA 0.01, maxI 1e-4, maxJ 2e-4, avgL 2 give translational 1000·max(1, 0.0075)
        /// = 1000 and rotational 1000·max(0.00833, 0.01) = 10.
        /// </summary>
        private void writeLANRITORForRigidLinkMaterialAttribute()
        {
            m_sb.AppendLine(Properties.Resources.LANRITORRigidLinkAttributes);
            m_sb.AppendLine("G = maxE / 2.4");
            m_sb.AppendLine("translationalStiffness = 1000 * Max(maxE*maxA/avgL, 3*maxE*maxI/avgL^3)");
            m_sb.AppendLine("rotationalStiffness = 1000 * Max(maxJ*G/avgL, maxE*maxI/avgL)");

            string varNameOfMatAttribute = LANRITORVariableNames.rigidLinkMaterialAttributeName();
            string nameOfMatAttribute = AttributeNames.rigidLinkMaterialAttributeName();

            m_sb.AppendLine("\r\n' Create rigid link material attribute\r\n");
            // Six degrees of freedom: entries 0 to 2 take the translational stiffness, entries 3
            // to 5 the rotational stiffness, and every mass is zero.
            m_sb.AppendLine("redim stiffnesses(5)");
            m_sb.AppendLine("redim masses(5)");
            m_sb.AppendLine("stiffnesses(0) = translationalStiffness");
            m_sb.AppendLine("stiffnesses(1) = translationalStiffness");
            m_sb.AppendLine("stiffnesses(2) = translationalStiffness");
            m_sb.AppendLine("stiffnesses(3) = rotationalStiffness");
            m_sb.AppendLine("stiffnesses(4) = rotationalStiffness");
            m_sb.AppendLine("stiffnesses(5) = rotationalStiffness");
            m_sb.AppendLine("redim masses(5)");
            m_sb.AppendLine("masses(0) = 0.0");
            m_sb.AppendLine("masses(1) = 0.0");
            m_sb.AppendLine("masses(2) = 0.0");
            m_sb.AppendLine("masses(3) = 0.0");
            m_sb.AppendLine("masses(4) = 0.0");
            m_sb.AppendLine("masses(5) = 0.0");
            // The joint material is created "Between nodes" from the two arrays, and is then set
            // to point assignment.
            m_sb.AppendLine("set " + varNameOfMatAttribute + " = database.createGeneralJointMaterial(\"" + nameOfMatAttribute + "\", \"Between nodes\", stiffnesses, masses)");
            m_sb.AppendLine($"call {varNameOfMatAttribute}.setValue(\"Assignment\", \"Point\")");
        }

        /// <summary>
        /// Creates a support, sets its ten restraint states, and adds the spring values only when
        /// the support has a spring.
        /// </summary>
        private void writeLANRITORForSupportAttribute(LANRITORSupport lanritorSupport)
        {
            string varNameOfSupportAttribute = LANRITORVariableNames.supportAttributeName(lanritorSupport);
            string nameOfSupportAttribute = AttributeNames.supportAttributeName(lanritorSupport);
            m_sb.AppendLine("\r\n' Create support attribute\r\n");
            m_sb.AppendLine("set " + varNameOfSupportAttribute + " = database.createSupportStructural(\"" + nameOfSupportAttribute + "\")");
            m_sb.AppendLine("call " + varNameOfSupportAttribute + ".setStructural(" + getLANRITORSupportString(lanritorSupport) + ")");
            if (lanritorSupport.hasSpring)
            {
                m_sb.AppendLine("call " + varNameOfSupportAttribute + ".setSpring(" + getLANRITORSpringString(lanritorSupport) + ")");
            }
        }

        /// <summary>
        /// Routes each load by its concrete type. The `is T _` tests only check the type. Global
        /// loads are tested first, and anything unmatched throws.
        /// </summary>
        private void writeLANRITORForLoadAttribute(LANRITORLoad lanritorLoad)
        {
            if (lanritorLoad is LANRITORGlobalLoad _)
            {
                writeLANRITORForGlobalLoadAttribute(lanritorLoad as LANRITORGlobalLoad);
            }
            else if (lanritorLoad is LANRITORInternalBeamPointLoad _)
            {
                writeLANRITORForInternalBeamPointLoadAttribute(lanritorLoad as LANRITORInternalBeamPointLoad);
            }
            else if (lanritorLoad is LANRITORInternalBeamDistributedLoad _)
            {
                writeLANRITORForInternalBeamDistributedLoadAttribute(lanritorLoad as LANRITORInternalBeamDistributedLoad);
            }
            else if (lanritorLoad is LANRITORTemperatureLoad _)
            {
                writeLANRITORForTemperatureLoadAttribute(lanritorLoad as LANRITORTemperatureLoad);
            }
            else if (lanritorLoad is LANRITORTemperatureProfileLoad _)
            {
                writeLANRITORForTemperatureProfileLoadAttribute(lanritorLoad as LANRITORTemperatureProfileLoad);
            }
            else if (lanritorLoad is LANRITORStressAndStrainThickBeamLoad _)
            {
                writeLANRITORForStressAndStrainLoadAttribute(lanritorLoad as LANRITORStressAndStrainThickBeamLoad);
            }
            else
            {
                throw new Exception("Load type not yet supported by the LANRITOR writer.");
            }
        }

        /// <summary>
        /// Only concentrated point loads and distributed line or area loads are written. Any other
        /// global load subtype produces no lines and no exception.
        /// </summary>
        private void writeLANRITORForGlobalLoadAttribute(LANRITORGlobalLoad lanritorGlobalLoad)
        {
            if (lanritorGlobalLoad is LANRITORConcentratedPointLoad _)
            {
                writeLANRITORForConcentratedPointLoadAttribute(lanritorGlobalLoad as LANRITORConcentratedPointLoad);
            }
            else if (lanritorGlobalLoad is LANRITORGlobalDistributedLineLoad || lanritorGlobalLoad is LANRITORGlobalDistributedAreaLoad)
            {
                writeLANRITORForGlobalDistributedLoad(lanritorGlobalLoad);
            }
        }

        private void writeLANRITORForConcentratedPointLoadAttribute(LANRITORConcentratedPointLoad load)
        {
            string loadAttrName = AttributeNames.loadAttributeName(load);
            string varName = LANRITORVariableNames.loadAttributeName(load);

            m_sb.AppendLine("\r\n' Create concentrated point load attribute\r\n");
            m_sb.AppendLine("set " + varName + " = database.createLoadingConcentrated(\"" + loadAttrName + "\")");
            m_sb.AppendLine("call " + varName + ".setConcentrated(" + getLANRITORGlobalLoadString(load) + ")");
        }

        /// <summary>
        /// Line and area loads share the same create and set calls. They differ only in the values
        /// that getLANRITORGlobalLoadString produces.
        /// </summary>
        private void writeLANRITORForGlobalDistributedLoad(LANRITORGlobalLoad lanritorGlobalLoad)
        {
            string varName = LANRITORVariableNames.loadAttributeName(lanritorGlobalLoad);
            string loadAttrName = AttributeNames.loadAttributeName(lanritorGlobalLoad);

            m_sb.AppendLine("\r\n' Create global distributed load attribute\r\n");
            
            m_sb.AppendLine("set " + varName + " = database.createLoadingGlobalDistributed(\"" + loadAttrName + "\")");
            m_sb.AppendLine("call " + varName + ".setGlobalDistributed(" + getLANRITORGlobalLoadString(lanritorGlobalLoad) + ")");
        }

        /// <summary>
        /// Global orientation maps to "Global" and every other orientation to "Local". One addRow
        /// is written per parametric distance. Example: 0.5 with values [0, -10, 0] gives
        /// addRow(0.5, 0, -10, 0).
        /// </summary>
        private void writeLANRITORForInternalBeamPointLoadAttribute(LANRITORInternalBeamPointLoad lanritorLoad)
        {
            string loadAttrName = AttributeNames.loadAttributeName(lanritorLoad);
            string varName = LANRITORVariableNames.loadAttributeName(lanritorLoad);
            string axisString = lanritorLoad.orientation == LANRITORLoadOrientation.Global ? "Global" : "Local";

            m_sb.AppendLine("\r\n' Create internal beam point load attribute\r\n");
            m_sb.AppendLine("set " + varName + " = database.createLoadingBeamPoint(\"" + loadAttrName + "\")");
            m_sb.AppendLine("call " + varName + ".setBeamPoint(\"Parametric\", \"" + axisString + "\", \"beam\")");

            foreach (var parameters in lanritorLoad.loadValuesAtParametricDistance)
            {
                m_sb.AppendLine(String.Format("call {0}.addRow({1}, {2})", varName, parameters.parametricDistance, getLANRITORStringForLoadValues(parameters.values)));
            }
        }

        /// <summary>
        /// Projected orientation uses "Actual" distances, and every other orientation uses
        /// "Parametric". The axis string is the enum member name itself. Each parametric load pair
        /// becomes one addRow.
        /// </summary>
        private void writeLANRITORForInternalBeamDistributedLoadAttribute(LANRITORInternalBeamDistributedLoad internalBeamLoad)
        {
            string varName = LANRITORVariableNames.loadAttributeName(internalBeamLoad);
            string attrName = AttributeNames.loadAttributeName(internalBeamLoad);
            string distTypeString = internalBeamLoad.orientation == LANRITORLoadOrientation.Projected ? "Actual" : "Parametric";
            string axisString = internalBeamLoad.orientation.ToString();

            m_sb.AppendLine("\r\n' Create an internal distributed beam load attribute\r\n");
            m_sb.AppendLine("set " + varName + " = database.createLoadingBeamDistributed(\"" + attrName + "\")");
            m_sb.AppendLine("call " + varName + ".setBeamDistributed(\"" + distTypeString + "\", \"" + axisString + "\", \"beam\")");

            foreach (var parameters in internalBeamLoad.parametricLoads)
            {
                m_sb.AppendLine("call " + varName + ".addRow(" + getLANRITORInternalBeamDistributedLoadString(internalBeamLoad, parameters) + ")");
            }
        }

        private void writeLANRITORForTemperatureLoadAttribute(LANRITORTemperatureLoad temperatureLoad)
        {
            // Builds eight comma-separated values: the final temperature and its X, Y and Z
            // gradients, then the initial temperature and its three gradients. Example: final
            // 20/0/1/0 and initial 10/0/0/0 give "20, 0, 1, 0, 10, 0, 0, 0".
            string getTemperatureLoadLANRITORCommandString(LANRITORTemperatureLoad load)
            {
                return string.Format("{0}, {1}, {2}, {3}, ",
                        load.finalTemperature, load.finalXTemperatureGradient, load.finalYTemperatureGradient,
                        load.finalZTemperatureGradient) +
                       string.Format("{0}, {1}, {2}, {3}",
                        load.initialTemperature, load.initialXTemperatureGradient, load.initialYTemperatureGradient,
                        load.initialZTemperatureGradient);
            }
            string varName = LANRITORVariableNames.loadAttributeName(temperatureLoad);
            string attrName = AttributeNames.loadAttributeName(temperatureLoad);
            m_sb.AppendLine("\r\n' Create a temperature load attribute\r\n");
            m_sb.AppendLine("set " + varName + " = database.createLoadingTemperature(\"" + attrName + "\")");
            m_sb.AppendLine("call " + varName + ".setTemperature(\"element\", " + getTemperatureLoadLANRITORCommandString(temperatureLoad) + ")");
        }

        /// <summary>
        /// Top and bottom temperatures are passed as quoted strings. LocalY selects "local y", and
        /// any other variation axis selects "local z".
        /// </summary>
        private void writeLANRITORForTemperatureProfileLoadAttribute(LANRITORTemperatureProfileLoad tempProfileLoad)
        {
            string varName = LANRITORVariableNames.loadAttributeName(tempProfileLoad);
            string attrName = AttributeNames.loadAttributeName(tempProfileLoad);

            m_sb.AppendLine("\r\n' Create a temperature profile load attribute\r\n");
            string axisString = tempProfileLoad.variationAxis == LANRITORTemperatureProfileLoad.VariationAxis.LocalY ? "local y" : "local z";
            m_sb.AppendLine("set " + varName + " = database.createLoadingTemperatureProfile(\"" + attrName + "\")");
            m_sb.AppendLine(String.Format("call {0}.setTopTemperature(\"{1}\")", varName, tempProfileLoad.tempTopSurface));
            m_sb.AppendLine(String.Format("call {0}.setBottomTemperature(\"{1}\")", varName, tempProfileLoad.tempBottomSurface));
            m_sb.AppendLine("call " + varName + ".setForceType(\"Axial and Flexural\")");
            m_sb.AppendLine("call " + varName + ".setLoadDirection(\"" + axisString + "\")");
        }

        /// <summary>
        /// Sizes SSLoadValues with upper index 11 (twelve slots), then assigns parameterValues to
        /// the script array index by index before passing it to setStressStrain.
        /// </summary>
        private void writeLANRITORForStressAndStrainLoadAttribute(LANRITORStressAndStrainThickBeamLoad stressAndStrainLoad)
        {
            string varName = LANRITORVariableNames.loadAttributeName(stressAndStrainLoad);
            string attrName = AttributeNames.loadAttributeName(stressAndStrainLoad);

            m_sb.AppendLine("\r\n' Create a stress and strain profile load attribute\r\n");
            m_sb.AppendLine("set " + varName + " = database.createLoadingStressStrain(\"" + attrName + "\")");

            m_sb.AppendLine("redim SSLoadValues(11)");
            for (int i = 0; i < stressAndStrainLoad.parameterValues.Length; i++)
            {
                m_sb.AppendLine(String.Format("SSLoadValues({0}) = {1}", i, stressAndStrainLoad.parameterValues[i]));
            }

            m_sb.AppendLine("call " + varName + ".setStressStrain(\"Initial\", SSLoadValues, \"Line\", \"Thick beam\", 3)");
        }

        /// <summary>
        /// Produces ten quoted restraint codes. Each degree of freedom below maxDOFs maps Fixed to
        /// R, Free to F and any other state to S, and the rest are padded with F. Example: maxDOFs
        /// 6 with three fixed and three free gives R,R,R,F,F,F,F,F,F,F.
        /// </summary>
        private string getLANRITORSupportString(LANRITORSupport support)
        {
            var supportStates = new List<string>();

            for (int i = 0; i < support.maxDOFs; i++)
            {
                SupportState state = support.getSupportState(i);
                string stateString;

                switch (state)
                {
                    case SupportState.Fixed:
                        stateString = "R";
                        break;
                    case SupportState.Free:
                        stateString = "F";
                        break;
                    default:
                        stateString = "S";
                        break;
                }

                supportStates.Add($"\"{stateString}\"");
            }

            // The padding loop does not run when maxDOFs is 10 or more, so the count of codes then
            // equals maxDOFs.
            for (int i = 0; i < 10 - support.maxDOFs; i++)
            {
                supportStates.Add("\"F\"");
            }

            return String.Join(", ", supportStates);
        }

        /// <summary>
        /// Starts with the distribution word (Point gives Total, Line gives Length, any other type
        /// gives Area), then one spring value per degree of freedom, padded with 0.0. Example: a
        /// point support with maxDOFs 6 gives "Total" plus six values and four zeros.
        /// </summary>
        private string getLANRITORSpringString(LANRITORSupport support)
        {
            var springValues = new List<string>();
            var distributionString = support.springDistributionType == LANRITORSupportSpringDistribution.Point ? "Total" : (
                support.springDistributionType == LANRITORSupportSpringDistribution.Line ? "Length" : "Area");

            springValues.Add($"\"{distributionString}\"");

            for (int i = 0; i < support.maxDOFs; i++)
            {
                springValues.Add(support.getSpringValue(i).ToString());
            }

            for (int i = 0; i < 10 - support.maxDOFs; i++)
            {
                springValues.Add("0.0");
            }

            return String.Join(", ", springValues);
        }

        /// <summary>
        /// Puts the quoted load type first when it is set, then the first min(6, nLoadComponents)
        /// load values, then zeros up to maxLoadParameters. Example: 3 components, maximum 6 and no
        /// type give v0, v1, v2, 0.0, 0.0, 0.0. With 8 components only six values are written.
        /// </summary>
        private string getLANRITORGlobalLoadString(LANRITORGlobalLoad lanritorGlobalLoad)
        {
            var loadValues = new List<string>();
            var parametersSupported = Math.Min(6, lanritorGlobalLoad.nLoadComponents);

            if (!string.IsNullOrEmpty(lanritorGlobalLoad.type))
            {
                loadValues.Add($"\"{lanritorGlobalLoad.type}\"");
            }

            for (int i = 0; i < parametersSupported; i++)
            {
                loadValues.Add(lanritorGlobalLoad.loadValues[i].ToString());
            }

            // No padding is added when maxLoadParameters is not above the supported count, because
            // the loop bound is then zero or negative.
            for (int i = 0; i < lanritorGlobalLoad.maxLoadParameters - parametersSupported; i++)
            {
                loadValues.Add("0.0");
            }

            return String.Join(", ", loadValues);
        }

        /// <summary>
        /// A projected load runs from 0.0 to projectedLength. Any other orientation uses the start
        /// and end parametric distances, each followed by its load values. Example: parametric 0
        /// and 1 with values [0, 0, -5] give "0, 0, 0, -5, 1, 0, 0, -5".
        /// </summary>
        private string getLANRITORInternalBeamDistributedLoadString(LANRITORInternalBeamDistributedLoad internalBeamLoad, LANRITORInternalBeamDistributedLoadParameters parametricLoad)
        {
            var startLoadValue = parametricLoad.startParametricLoad;
            var endLoadValue = parametricLoad.endParametricLoad;

            var loadValues = new List<string>();
            if (internalBeamLoad.orientation == LANRITORLoadOrientation.Projected)
            {
                loadValues.Add("0.0");
            }
            else
            {
                loadValues.Add($"{startLoadValue.parametricDistance}");
            }
            loadValues.Add(getLANRITORStringForLoadValues(startLoadValue.values));
            if (internalBeamLoad.orientation == LANRITORLoadOrientation.Projected)
            {
                loadValues.Add(internalBeamLoad.projectedLength.ToString());
            }
            else
            {
                loadValues.Add($"{endLoadValue.parametricDistance}");
            }
            loadValues.Add(getLANRITORStringForLoadValues(endLoadValue.values));

            return String.Join(", ", loadValues);
        }

        /// <summary>
        /// Joins the values with ", " in array order. An empty array gives an empty string.
        /// </summary>
        private string getLANRITORStringForLoadValues(double[] loadValues)
        {
            var enumLoadValues = new List<string>();

            for (int i = 0; i < loadValues.Length; i++)
            {
                enumLoadValues.Add(loadValues[i].ToString());
            }

            return String.Join(", ", enumLoadValues);
        }

        /// <summary>
        /// Free gives "free", and PartiallyFixed or Spring give a keyword followed by the value.
        /// Fixed and any other type throw, so callers skip Fixed entries before calling this
        /// method.
        /// </summary>
        private string getEndConditionsLANRITORString(EndConditionType endConditionType, double partialFixityOrSpringValue)
        {
            switch (endConditionType)
            {
                case EndConditionType.Free:
                    return "\"free\"";
                case EndConditionType.PartiallyFixed:
                    return $"\"factor\", {partialFixityOrSpringValue}";
                case EndConditionType.Spring:
                    return $"\"spring\", {partialFixityOrSpringValue}";
                default:
                    throw new Exception("Unexpected type of end conditions.");
            }
        }

        #endregion
    }
}
