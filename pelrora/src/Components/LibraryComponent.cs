/*
 * Base for components whose output is one library entry, chosen through a title label and one
 * dropdown list per level name given to the constructor. CreateAttributes builds the lists empty.
 * The first solve after the library loads fills them top down: each list gets getChoices for the
 * selections above it, sorted. Each list then selects a choice restored from a saved file if still
 * offered, and otherwise its first item. Changing a list drops the restored choices, refills only
 * the lists below it and solves again. Write saves the selections joined by newlines, and Read
 * holds them until the lists are filled. Subclasses supply loadLibrary, getChoices and
 * solveWithSelection, which gets one string per level.
 */
using GH_IO.Serialization;
using Grasshopper.Kernel;
using pelrora.Common;
using pelrora.CustomControls;
using System.Collections.Generic;
using System.Linq;

namespace pelrora.Components
{
    /// <summary>
    /// A component that picks an entry of one of LORVILOR's libraries through cascading
    /// dropdowns: each list holds the choices left by the lists above it.
    /// </summary>
    public abstract class LibraryComponent : GH_Component
    {
        /// <summary>
        /// Key of the saved selections in the component's chunk.
        /// </summary>
        private const string STORED_SELECTION = "LibrarySelection";

        private readonly string m_title;
        private readonly string[] m_levels;
        private readonly List<CustomDropdownListControl> m_lists = new List<CustomDropdownListControl>();
        /// <summary>
        /// One entry per level, top list first, as Read found them; null once the user picks
        /// something, so later refills select first items.
        /// </summary>
        private string[] m_storedSelections;

        protected LibraryComponent(string name, string nickname, string description, string subCategory, string title, params string[] levels)
          : base(name, nickname, description, "LORVILOR", subCategory)
        {
            m_title = title;
            m_levels = levels;
        }

        private CustomControlsAttributes attributes => m_attributes as CustomControlsAttributes;

        /// <summary>
        /// Loads the library from the installation; false where it cannot be read.
        /// </summary>
        protected abstract bool loadLibrary();

        /// <summary>
        /// The choices of the next list, given those selected in the lists above it.
        /// </summary>
        protected abstract IEnumerable<string> getChoices(string[] selectedAbove);

        protected abstract void solveWithSelection(IGH_DataAccess DA, string[] selection);

        /// <summary>
        /// The current choice of each list, top list first; its length is the number of levels once
        /// CreateAttributes has run.
        /// </summary>
        protected string[] selection => m_lists.Select(l => l.selectedItem).ToArray();

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!loadLibrary())
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"The {m_title.ToLowerInvariant()} could not be loaded: no valid LORVILOR installation was found.");
                return;
            }
            // Lists are filled only when the top list is still empty, and only after the library
            // has loaded; later solves keep the user's lists as they are.
            if (m_lists[0].items.Count == 0)
            {
                fillFrom(0);
            }
            solveWithSelection(DA, selection);
        }

        /// <summary>
        /// Fills the lists from the given one down, keeping a stored choice where it is still there.
        /// </summary>
        private void fillFrom(int level)
        {
            for (int i = level; i < m_lists.Count; i++)
            {
                var list = m_lists[i];
                // Detached while the list is rebuilt, so setting selectedIndex below cannot start
                // selectionChanged, with another refill and solve.
                list.SelectedIndexChanged -= selectionChanged;
                list.clearItems();
                // selection.Take(i) reads the lists above, already refilled by earlier passes of
                // this loop; for example, refilling list 2 asks for the choices under the
                // selections of lists 0 and 1.
                foreach (var choice in getChoices(selection.Take(i).ToArray()).OrderBy(c => c))
                {
                    list.addItem(choice);
                }
                // ElementAtOrDefault gives null when the saved selections have fewer entries than
                // there are lists.
                string stored = m_storedSelections?.ElementAtOrDefault(i);
                if (list.items.Count > 0)
                {
                    // A stored choice is kept only while it is still offered; otherwise the first
                    // sorted item is selected, and an empty list gets no selection.
                    list.selectedIndex = stored != null && list.items.Contains(stored) ? list.items.ToList().IndexOf(stored) : 0;
                }
                list.SelectedIndexChanged += selectionChanged;
            }
        }

        private void selectionChanged(object sender, DropdownListSelectedIndexEventArgs e)
        {
            m_storedSelections = null;
            // Only the lists below the changed one are refilled; for the last list the index is
            // past the end, so nothing is refilled.
            fillFrom(m_lists.IndexOf((CustomDropdownListControl)sender) + 1);
            this.forceSolution();
        }

        public override void CreateAttributes()
        {
            m_attributes = new CustomControlsAttributes(this);
            // Emptied because CreateAttributes builds a new set of lists each time it runs.
            m_lists.Clear();
            attributes.layoutControl.addRow(1);
            attributes.layoutControl.addControl(0, 0, CustomLabelControl.getStandardTitleLabel("lblTitle", m_title));
            for (int i = 0; i < m_levels.Length; i++)
            {
                attributes.layoutControl.addRow(2, 1, 2);
                attributes.layoutControl.addControl(i + 1, 0, new CustomLabelControl("lbl" + m_levels[i], 60, 16, m_levels[i]), TableLayoutJustify.Left);
                var list = new CustomDropdownListControl("cbo" + m_levels[i]) { fillParent = true };
                list.SelectedIndexChanged += selectionChanged;
                attributes.layoutControl.addControl(i + 1, 1, list);
                m_lists.Add(list);
            }
        }

        public override void RemovedFromDocument(GH_Document document)
        {
            attributes.layoutControl.Dispose();
            base.RemovedFromDocument(document);
        }

        public override bool Write(GH_IWriter writer)
        {
            writer.SetString(STORED_SELECTION, string.Join("\n", selection));
            return base.Write(writer);
        }

        public override bool Read(GH_IReader reader)
        {
            if (reader.ItemExists(STORED_SELECTION))
            {
                m_storedSelections = reader.GetString(STORED_SELECTION).Split('\n');
                // When Read comes before the lists are filled, the stored choices wait for the
                // first fillFrom in SolveInstance; otherwise the lists are refilled now to show
                // them.
                if (m_lists.Count > 0 && m_lists[0].items.Count > 0)
                {
                    fillFrom(0);
                }
            }
            return base.Read(reader);
        }
    }
}
