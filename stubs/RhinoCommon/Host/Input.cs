// Stand-in for RhinoCommon (the CAD host's SDK): Rhino.Input and Rhino.Input.Custom, picking
// objects and points and setting command options. As on the host's command line, each prompt
// (with its options) is written to standard output and the answer is the next line of standard
// input (Console.In): for objects "all" or object numbers ("1 3": 1-based positions in document
// order among the objects not deleted), for a point "x,y" or "x,y,z", an option "Name" or
// "Name=value", an empty line for nothing, "cancel" (or the end of input) to cancel.
// Plain: no viewport picking; preselected objects are not taken.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input.Custom;

namespace Rhino.Input
{
    public enum GetResult
    {
        NoResult = 0,
        Cancel = 1,
        Nothing = 2,
        Option = 3,
        Point = 8,
        Object = 12
    }

    public static class RhinoGet
    {
        public static Result GetOneObject(string prompt, bool acceptNothing, ObjectType filter, out ObjRef rhObject)
        {
            var result = GetObjects(prompt, acceptNothing, filter, null, 1, out var objects);
            rhObject = objects?[0];
            return result;
        }

        public static Result GetOneObject(string prompt, bool acceptNothing, GetObjectGeometryFilter filter, out ObjRef objref)
        {
            var result = GetObjects(prompt, acceptNothing, ObjectType.AnyObject, filter, 1, out var objects);
            objref = objects?[0];
            return result;
        }

        public static Result GetMultipleObjects(string prompt, bool acceptNothing, ObjectType filter, out ObjRef[] rhObjects)
        {
            return GetObjects(prompt, acceptNothing, filter, null, 0, out rhObjects);
        }

        public static Result GetMultipleObjects(string prompt, bool acceptNothing, GetObjectGeometryFilter filter, out ObjRef[] rhObjects)
        {
            return GetObjects(prompt, acceptNothing, ObjectType.AnyObject, filter, 0, out rhObjects);
        }

        // The objects are null unless the result is Success.
        private static Result GetObjects(string prompt, bool acceptNothing, ObjectType type, GetObjectGeometryFilter filter,
            int maximum, out ObjRef[] objects)
        {
            var go = new GetObject { GeometryFilter = type, CustomFilter = filter };
            go.SetCommandPrompt(prompt);
            go.AcceptNothing(acceptNothing);
            objects = null;
            switch (go.GetMultiple(1, maximum))
            {
                case GetResult.Object:
                    objects = go.Objects();
                    return Result.Success;
                case GetResult.Nothing:
                    return Result.Nothing;
                default:
                    return Result.Cancel;
            }
        }
    }
}

namespace Rhino.Input.Custom
{
    public delegate bool GetObjectGeometryFilter(RhinoObject rhObject, GeometryBase geometry, ComponentIndex componentIndex);

    public abstract class GetBaseClass
    {
        private string _prompt = string.Empty;
        private bool _acceptNothing;
        // The options, in the order they were added: OptionDouble or OptionToggle.
        private readonly List<KeyValuePair<string, object>> _options = new List<KeyValuePair<string, object>>();

        public void SetCommandPrompt(string prompt)
        {
            _prompt = prompt ?? string.Empty;
        }

        public void AcceptNothing(bool enable)
        {
            _acceptNothing = enable;
        }

        // Returns the option's index (from 1).
        public int AddOptionDouble(string englishName, ref OptionDouble numberValue)
        {
            _options.Add(new KeyValuePair<string, object>(englishName, numberValue));
            return _options.Count;
        }

        public int AddOptionToggle(string englishName, ref OptionToggle toggleValue)
        {
            _options.Add(new KeyValuePair<string, object>(englishName, toggleValue));
            return _options.Count;
        }

        public void ClearCommandOptions()
        {
            _options.Clear();
        }

        internal static string Format(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        internal static void Say(string message)
        {
            RhinoApp.WriteLine(message);
        }

        // Writes the prompt and reads answers until one is a value (returned in text with
        // GetResult.NoResult), an option (applied: GetResult.Option), nothing or a cancel.
        internal GetResult ReadAnswer(string hint, out string text)
        {
            text = null;
            while (true)
            {
                var prompt = new StringBuilder(_prompt);
                if (_options.Count > 0)
                {
                    prompt.Append(" (");
                    foreach (var option in _options)
                        prompt.Append(' ').Append(option.Key).Append('=').Append(Describe(option.Value));
                    prompt.Append(" )");
                }
                prompt.Append(' ').Append(hint).Append(':');
                Say(prompt.ToString().TrimStart());

                var line = Console.In.ReadLine();
                if (line == null)
                    return GetResult.Cancel;
                line = line.Trim();
                if (line.Length == 0)
                    return _acceptNothing ? GetResult.Nothing : GetResult.Cancel;
                if (line.Equals("cancel", StringComparison.OrdinalIgnoreCase))
                    return GetResult.Cancel;

                var equals = line.IndexOf('=');
                var name = (equals < 0 ? line : line.Substring(0, equals)).Trim();
                var value = equals < 0 ? null : line.Substring(equals + 1).Trim();
                var match = _options.FirstOrDefault(o => string.Equals(o.Key, name, StringComparison.OrdinalIgnoreCase));
                if (match.Key == null)
                {
                    text = line;
                    return GetResult.NoResult;
                }
                var applied = SetOption(match.Key, match.Value, value);
                if (applied == GetResult.Cancel)
                    return GetResult.Cancel;
                if (applied == GetResult.Option)
                    return GetResult.Option;
            }
        }

        private static string Describe(object option)
        {
            if (option is OptionDouble number)
                return Format(number.CurrentValue);
            var toggle = (OptionToggle)option;
            return toggle.CurrentValue ? toggle.OnValue : toggle.OffValue;
        }

        // Applies a typed option value (null: a toggle flips, a number is asked for). Returns
        // Option when applied, NoResult when the value was not valid, Cancel at the end of input.
        private static GetResult SetOption(string name, object option, string value)
        {
            if (option is OptionToggle toggle)
            {
                if (value == null)
                    toggle.CurrentValue = !toggle.CurrentValue;
                else if (IsOneOf(value, "on", "true", "yes", toggle.OnValue))
                    toggle.CurrentValue = true;
                else if (IsOneOf(value, "off", "false", "no", toggle.OffValue))
                    toggle.CurrentValue = false;
                else
                {
                    Say(name + ": type On or Off");
                    return GetResult.NoResult;
                }
                return GetResult.Option;
            }

            var number = (OptionDouble)option;
            if (value == null)
            {
                Say(name + " <" + Format(number.CurrentValue) + ">:");
                value = Console.In.ReadLine();
                if (value == null)
                    return GetResult.Cancel;
                value = value.Trim();
                if (value.Length == 0)
                    return GetResult.Option;
            }
            if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var parsed))
            {
                Say(name + ": type a number");
                return GetResult.NoResult;
            }
            if (number.HasLowerLimit && parsed < number.LowerLimit)
            {
                Say(name + ": the value must be at least " + Format(number.LowerLimit));
                return GetResult.NoResult;
            }
            number.CurrentValue = parsed;
            return GetResult.Option;
        }

        private static bool IsOneOf(string value, params string[] words)
        {
            return words.Any(w => !string.IsNullOrEmpty(w) && string.Equals(value, w, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class GetObject : GetBaseClass
    {
        private ObjRef[] _objects = new ObjRef[0];

        internal GetObjectGeometryFilter CustomFilter;

        public ObjectType GeometryFilter { get; set; } = ObjectType.AnyObject;
        // A picked object brings the other members of its groups with it.
        public bool GroupSelect { get; set; }
        // No sub-objects are ever picked by typed input.
        public bool SubObjectSelect { get; set; } = true;

        // Visible, unlocked, of the filter's type and accepted by the custom filter.
        private bool CanPick(RhinoObject obj)
        {
            if (obj.IsHidden || obj.IsLocked || obj.Geometry == null)
                return false;
            if (GeometryFilter != ObjectType.AnyObject && GeometryFilter != ObjectType.None &&
                (GeometryFilter & obj.ObjectType) == 0)
                return false;
            return CustomFilter == null || CustomFilter(obj, obj.Geometry, default(ComponentIndex));
        }

        // Reads object numbers or "all" until between minimumNumber and maximumNumber (0: any
        // number) objects are picked; the picked objects end up selected.
        public GetResult GetMultiple(int minimumNumber, int maximumNumber)
        {
            _objects = new ObjRef[0];
            var minimum = Math.Max(1, minimumNumber);
            while (true)
            {
                var answer = ReadAnswer("[all | object numbers]", out var text);
                if (answer != GetResult.NoResult)
                    return answer;

                var live = RhinoDoc.ActiveDoc.Objects.Live();
                var picked = new List<RhinoObject>();
                var error = Pick(text, live, picked);
                if (error == null && GroupSelect)
                {
                    foreach (var obj in picked.ToList())
                        foreach (var mate in live.Where(o => o.Attributes.Groups.Intersect(obj.Attributes.Groups).Any()))
                            if (!picked.Contains(mate) && CanPick(mate))
                                picked.Add(mate);
                }
                if (error == null && picked.Count < minimum)
                    error = minimum == 1 ? "no object that can be picked here" : "pick at least " + minimum + " objects";
                if (error == null && maximumNumber > 0 && picked.Count > maximumNumber)
                    error = maximumNumber == 1 ? "pick one object" : "pick at most " + maximumNumber + " objects";
                if (error != null)
                {
                    Say(error);
                    continue;
                }
                picked.ForEach(o => o.IsSelected = true);
                _objects = picked.Select(o => new ObjRef(o)).ToArray();
                return GetResult.Object;
            }
        }

        // Fills picked from "all" or object numbers; returns an error message or null.
        private string Pick(string text, List<RhinoObject> live, List<RhinoObject> picked)
        {
            if (text.Equals("all", StringComparison.OrdinalIgnoreCase))
            {
                picked.AddRange(live.Where(CanPick));
                return null;
            }
            foreach (var word in text.Split(new[] { ' ', ',', ';', '\t' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (!int.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number))
                    return "type all, object numbers (1 3) or cancel";
                if (number < 1 || number > live.Count)
                    return "there is no object " + number + " (the document has " + live.Count + ")";
                var obj = live[number - 1];
                if (!CanPick(obj))
                    return "object " + number + " cannot be picked here";
                if (!picked.Contains(obj))
                    picked.Add(obj);
            }
            return null;
        }

        public ObjRef[] Objects()
        {
            return _objects;
        }
    }

    public class GetPointMouseEventArgs : EventArgs
    {
        internal GetPointMouseEventArgs(Point3d point)
        {
            Point = point;
        }

        public Point3d Point { get; }
    }

    public class GetPointDrawEventArgs : DrawEventArgs
    {
        internal GetPointDrawEventArgs(DisplayPipeline display)
            : base(display)
        {
        }
    }

    public class GetPoint : GetBaseClass
    {
        private Curve _constraint;
        private Point3d _point = Point3d.Unset;

        // Raised once with the chosen point before Get returns (there is no mouse).
        public event EventHandler<GetPointMouseEventArgs> MouseMove;
        public event EventHandler<GetPointDrawEventArgs> DynamicDraw;

        // The typed point moves to the closest point on the curve.
        public bool Constrain(Curve curve, bool allowPickingPointOffObject)
        {
            _constraint = curve;
            return curve != null;
        }

        public GetResult Get()
        {
            while (true)
            {
                var answer = ReadAnswer("[point x,y or x,y,z]", out var text);
                if (answer != GetResult.NoResult)
                    return answer;
                if (!TryParsePoint(text, out var point))
                {
                    Say("type a point as x,y or x,y,z, an option, or cancel");
                    continue;
                }
                if (_constraint != null && _constraint.ClosestPoint(point, out var t))
                    point = _constraint.PointAt(t);
                _point = point;
                MouseMove?.Invoke(this, new GetPointMouseEventArgs(point));
                DynamicDraw?.Invoke(this, new GetPointDrawEventArgs(new DisplayPipeline()));
                return GetResult.Point;
            }
        }

        // The point the last Get returned.
        public Point3d Point()
        {
            return _point;
        }

        private static bool TryParsePoint(string text, out Point3d point)
        {
            point = Point3d.Unset;
            var parts = text.Split(',');
            if (parts.Length < 2 || parts.Length > 3)
                return false;
            var values = new double[3];
            for (var i = 0; i < parts.Length; i++)
            {
                if (!double.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
                    return false;
            }
            point = new Point3d(values[0], values[1], values[2]);
            return true;
        }
    }

    public class OptionDouble
    {
        public OptionDouble(double initialValue, bool setLowerLimit, double limit)
        {
            CurrentValue = initialValue;
            HasLowerLimit = setLowerLimit;
            LowerLimit = limit;
        }

        internal bool HasLowerLimit;
        internal double LowerLimit;

        public double CurrentValue { get; set; }
    }

    public class OptionToggle
    {
        public OptionToggle(bool initialValue, string offValue, string onValue)
        {
            CurrentValue = initialValue;
            OffValue = offValue;
            OnValue = onValue;
        }

        internal string OffValue;
        internal string OnValue;

        public bool CurrentValue { get; set; }
    }
}
