// Stand-in for RhinoCommon (the CAD host's SDK): Rhino.RhinoDoc, the one open document (objects,
// layers, groups, views, fonts, units and tolerances). Plain: undo records are numbered and
// nothing else; there is no file, so Name and Notes stay empty.
using System;
using System.Collections.Generic;
using System.Globalization;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;

namespace Rhino
{
    public sealed class RhinoDoc
    {
        private static readonly object CreateLock = new object();
        private static RhinoDoc _activeDoc;
        private uint _undoSerial;

        // Guards every table of the document: commands run on the command-line thread while
        // dialogs work on the UI thread.
        internal readonly object SyncRoot = new object();

        private RhinoDoc()
        {
            Objects = new ObjectTable(this);
            Layers = new LayerTable();
            Groups = new GroupTable(this);
            Views = new ViewTable(this);
            Fonts = new FontTable();
            InstanceDefinitions = new InstanceDefinitionTable();
        }

        // The one document, made on first use.
        public static RhinoDoc ActiveDoc
        {
            get
            {
                lock (CreateLock)
                {
                    return _activeDoc ?? (_activeDoc = new RhinoDoc());
                }
            }
        }

        public ObjectTable Objects { get; }
        public LayerTable Layers { get; }
        public GroupTable Groups { get; }
        public ViewTable Views { get; }
        public FontTable Fonts { get; }
        public InstanceDefinitionTable InstanceDefinitions { get; }

        public double ModelAbsoluteTolerance => 0.001;
        public double ModelAngleToleranceRadians => Math.PI / 180.0;
        public UnitSystem ModelUnitSystem { get; set; } = UnitSystem.Millimeters;
        public string Name => string.Empty;
        public string Notes => string.Empty;

        public uint BeginUndoRecord(string description)
        {
            lock (SyncRoot)
            {
                return ++_undoSerial;
            }
        }

        public bool EndUndoRecord(uint undoRecordSerialNumber)
        {
            return true;
        }

        public ObjectAttributes CreateDefaultAttributes()
        {
            return new ObjectAttributes { LayerIndex = Layers.CurrentLayerIndex };
        }

        // Singular, plural and abbreviation of each unit the names are known for.
        private static readonly Dictionary<string, string[]> UnitNames = new Dictionary<string, string[]>
        {
            { "None", new[] { "none", "none", "" } },
            { "Angstroms", new[] { "angstrom", "angstroms", "A" } },
            { "Nanometers", new[] { "nanometer", "nanometers", "nm" } },
            { "Microns", new[] { "micron", "microns", "um" } },
            { "Millimeters", new[] { "millimeter", "millimeters", "mm" } },
            { "Centimeters", new[] { "centimeter", "centimeters", "cm" } },
            { "Decimeters", new[] { "decimeter", "decimeters", "dm" } },
            { "Meters", new[] { "meter", "meters", "m" } },
            { "Dekameters", new[] { "dekameter", "dekameters", "dam" } },
            { "Hectometers", new[] { "hectometer", "hectometers", "hm" } },
            { "Kilometers", new[] { "kilometer", "kilometers", "km" } },
            { "Megameters", new[] { "megameter", "megameters", "Mm" } },
            { "Gigameters", new[] { "gigameter", "gigameters", "Gm" } },
            { "Microinches", new[] { "microinch", "microinches", "uin" } },
            { "Mils", new[] { "mil", "mils", "mil" } },
            { "Inches", new[] { "inch", "inches", "in" } },
            { "Feet", new[] { "foot", "feet", "ft" } },
            { "Yards", new[] { "yard", "yards", "yd" } },
            { "Miles", new[] { "mile", "miles", "mi" } },
            { "PrinterPoints", new[] { "point", "points", "pt" } },
            { "PrinterPicas", new[] { "pica", "picas", "pc" } },
            { "NauticalMiles", new[] { "nautical mile", "nautical miles", "nmi" } },
            { "AstronomicalUnits", new[] { "astronomical unit", "astronomical units", "au" } },
            { "LightYears", new[] { "light year", "light years", "ly" } },
            { "Parsecs", new[] { "parsec", "parsecs", "pc" } },
        };

        // The name of the model unit system (there are no separate page units).
        public string GetUnitSystemName(bool modelUnits, bool capitalize, bool singular, bool abbreviate)
        {
            var key = ModelUnitSystem.ToString();
            string name;
            if (UnitNames.TryGetValue(key, out var names))
                name = abbreviate ? names[2] : singular ? names[0] : names[1];
            else
                name = key.ToLowerInvariant();
            if (capitalize && !abbreviate && name.Length > 0)
                name = char.ToUpper(name[0], CultureInfo.InvariantCulture) + name.Substring(1);
            return name;
        }
    }
}
