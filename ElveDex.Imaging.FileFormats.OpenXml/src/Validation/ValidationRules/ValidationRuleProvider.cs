/*
 * Keeps three registries of validation rules (for the package, its parts and root XML elements),
 * each rule paired with the range of format versions it applies to, and hands out the rules that
 * match a requested version. The static constructor fills everything once. It loads and compiles
 * the embedded XML schemas first, because the element rules are built from the compiled schema
 * set, and then registers package, part and element rules in that order. Every rule is registered
 * through one of the three AddRule overloads, so the getters see a fixed list that is never
 * changed after construction.
 */
namespace ElveDex.Imaging.FileFormats.OpenXml.Validation.ValidationRules {
    using ExtendedProperties;
    using ElveDex.Imaging.FileFormats.OpenXml.ImageVersion;
    using ElveDex.Imaging.FileFormats.OpenXml.Packaging;
    using ElveDex.Imaging.FileFormats.OpenXml.Snapshot;
    using ElveDex.Imaging.FileFormats.OpenXml.VectorLayer;
    using CalibrationElement = ElveDex.Imaging.FileFormats.OpenXml.Calibration.CalibrationElement;
    using VectorLayerElement = ElveDex.Imaging.FileFormats.OpenXml.VectorLayer.VectorLayerElement;
    using ElveDex.Imaging.FileFormats.OpenXml.Validation.ValidationRules.Element;
    using ElveDex.Imaging.FileFormats.OpenXml.Validation.ValidationRules.Package;
    using ElveDex.Imaging.FileFormats.OpenXml.Validation.ValidationRules.Part;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Schema;

    internal static class ValidationRuleProvider {

        // Contains all package validation rules that are to be used.
        //
        private static readonly IList<RuleWrapper<MvisxPackage>> PackageRules = new List<RuleWrapper<MvisxPackage>>();


        // Contains all part validation rules that are to be used.
        //
        private static readonly IList<RuleWrapper<MvisxPart>> PartRules = new List<RuleWrapper<MvisxPart>>();


        // Contians all element validation rules that are to be used.
        //
        private static readonly IList<RuleWrapper<MvisxRootElement>> ElementRules = new List<RuleWrapper<MvisxRootElement>>();


        // Contains all schema sets that are available for the rules.
        //
        private static readonly Dictionary<FormatVersion, XmlSchemaSet> Schemas = new Dictionary<FormatVersion, XmlSchemaSet>();


        // Initializes the static members that can't be initialized in place.
        //
        static ValidationRuleProvider() {
            // This call must stay before AddElementRules, which reads
            // Schemas[FormatVersion.Version_1_0]. Without that entry the indexer throws, and since
            // this runs in a static constructor, every later use of the class would fail with a
            // TypeInitializationException.
            AddSchemas();
            AddPackageRules();
            AddPartRules();
            AddElementRules();
        }


        /// <summary>
        /// The version range is inclusive on both ends, and a null maximum means no upper bound.
        /// For example, a rule with minimum Version_1_0 and no maximum is returned when Version_1_0
        /// is requested. The query runs lazily on each enumeration and yields rules in the order
        /// they were registered.
        /// </summary>
        internal static IEnumerable<IValidationRule<MvisxPackage>> GetPackageRules(FormatVersion formatVersion = FormatVersion.Version_1_0) {
            return
                from rule in PackageRules
                where rule.MinFormatVersion <= formatVersion
                where rule.MaxFormatVersion == null || rule.MaxFormatVersion >= formatVersion
                select rule.Rule;
        }


        /// <summary>
        /// Uses the same inclusive version filter as GetPackageRules, applied to the part rules.
        /// </summary>
        internal static IEnumerable<IValidationRule<MvisxPart>> GetPartRules(FormatVersion formatVersion = FormatVersion.Version_1_0) {
            return
                from rule in PartRules
                where rule.MinFormatVersion <= formatVersion
                where rule.MaxFormatVersion == null || rule.MaxFormatVersion >= formatVersion
                select rule.Rule;
        }


        /// <summary>
        /// Uses the same version filter, applied to the element rules. Which element a returned
        /// rule actually checks is decided by that rule's own predicate, not here.
        /// </summary>
        internal static IEnumerable<IValidationRule<MvisxRootElement>> GetElementRules(FormatVersion formatVersion = FormatVersion.Version_1_0) {
            return
                from rule in ElementRules
                where rule.MinFormatVersion <= formatVersion
                where rule.MaxFormatVersion == null || rule.MaxFormatVersion >= formatVersion
                select rule.Rule;
        }


        // Adds all xml schemas to the dictionary of schemas used to validate elements.
        //
        private static void AddSchemas() {
            // All five schemas go into one set and are compiled together, so a single compiled set
            // backs every element rule.
            var schemaSet = new XmlSchemaSet();

            schemaSet.Add(ReadSchema("mvisx.extended-properties"));
            schemaSet.Add(ReadSchema("mvisx.calibration.v.1.0.0"));
            schemaSet.Add(ReadSchema("mvisx.image-version.v.1.0.0"));
            schemaSet.Add(ReadSchema("mvisx.snapshot.v.1.0.0"));
            schemaSet.Add(ReadSchema("mvisx.vector-layer.v.1.0.0"));
            // Compile throws if the combined schemas are inconsistent. That exception surfaces as
            // a failure of the static constructor.
            schemaSet.Compile();

            // Only Version_1_0 gets an entry. A lookup for any other version key would throw
            // KeyNotFoundException.
            Schemas[FormatVersion.Version_1_0] = schemaSet;
        }


        // Reads the schema with the given name from the resources.
        //
        private static XmlSchema ReadSchema(string name) {
            //
            // Schema resources must follow the naming convention:
            //   {Namespace}.{Filename}.xsd
            // This is because of the naming convention for embedded resources.
            //
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream($"ElveDex.Imaging.FileFormats.OpenXml.Schemas.{name}.xsd")) {
                // A name matching no embedded resource gives a null stream, which makes this read
                // fail during static construction. The null handler means schema read errors are
                // thrown as exceptions rather than reported through a callback.
                return XmlSchema.Read(stream, null);
            }
        }


        // Adds all package specific validation rules.
        //
        private static void AddPackageRules() {
            // Both rules share one message key and differ only in the part name they require. One
            // rule is added per required part.
            AddRule(new MissingRequiredPackagePartRule("main", "Package_MissingRequiredPart"));
            AddRule(new MissingRequiredPackagePartRule("extendedProperties", "Package_MissingRequiredPart"));

            // Minimum and maximum of 1 require exactly one package relationship of this type.
            AddRule(new InvalidPackageRelationshipCountRule(
                "http://schemas.caldatro.com/mvisx/2014/relationships/mvisxDocument", 
                "Package_InvalidPackageRelationshipCount", minimumCount: 1, maximumCount: 1));

            AddRule(new InvalidPackageRelationshipCountRule(
                "http://schemas.caldatro.com/mvisx/2014/relationships/extended-properties", 
                "Package_InvalidPackageRelationshipCount", minimumCount: 1, maximumCount: 1));

            // A range of 0 to 1 makes this relationship optional but forbids duplicates.
            AddRule(new InvalidPackageRelationshipCountRule(
                "http://schemas.openxmlformats.org/package/2006/relationships/metadata/thumbnail", 
                "Package_InvalidPackageRelationshipCount", minimumCount: 0, maximumCount: 1));

            AddRule(new InvalidPackageRelationshipCountRule(
                "http://schemas.caldatro.com/mvisx/2014/relationships/package/type", 
                "Package_InvalidPackageRelationshipCount", minimumCount: 1, maximumCount: 1));

            // This rule and the two below take only a message key, so what they check lies
            // entirely inside their own classes.
            AddRule(new MissingPackageRelationshipTargetRule("Package_MissingPackageRelationshipTarget"));

            AddRule(new NoneVersioningVersionCountRule("Semantic_NoneVersioningInvalidVersionCount"));

            AddRule(new InvalidPackageTypeRule("Package_InvalidPackageType"));
        }


        // Adds all part specific validation rules.
        //
        private static void AddPartRules() {
            // The part rules come in pairs keyed by package type. The predicate restricts each
            // rule to the main part of a Standalone or a Linked package, and int.MaxValue serves
            // as "no upper limit". For example, a Standalone main part with zero bitmap-layer
            // relationships fails the minimum of 1.
            AddRule(new InvalidPartRelationshipCountRule(
                "http://schemas.caldatro.com/mvisx/2014/relationships/image/layers/bitmap",
                "Package_InvalidPartRelationshipCount",
                minimumCount: 1, maximumCount: int.MaxValue,
                predicate: (x => x is MvisxMainPart && x.Package.PackageType == MvisxPackageType.Standalone)));

            // Linked packages mirror the rule above. A single bitmap-layer relationship on a
            // Linked main part exceeds the maximum of 0.
            AddRule(new InvalidPartRelationshipCountRule(
                "http://schemas.caldatro.com/mvisx/2014/relationships/image/layers/bitmap",
                "Package_InvalidPartRelationshipCount",
                minimumCount: 0, maximumCount: 0,
                predicate: (x => x is MvisxMainPart && x.Package.PackageType == MvisxPackageType.Linked)));

            // A Standalone main part may hold any number of image-version relationships, but at
            // least one.
            AddRule(new InvalidPartRelationshipCountRule(
                "http://schemas.caldatro.com/mvisx/2014/relationships/image/version",
                "Package_InvalidPartRelationshipCount",
                minimumCount: 1, maximumCount: int.MaxValue,
                predicate: (x => x is MvisxMainPart && x.Package.PackageType == MvisxPackageType.Standalone)));

            // A Linked main part must hold exactly one image-version relationship, unlike the open
            // upper bound for Standalone packages.
            AddRule(new InvalidPartRelationshipCountRule(
                "http://schemas.caldatro.com/mvisx/2014/relationships/image/version",
                "Package_InvalidPartRelationshipCount",
                minimumCount: 1,
                maximumCount: 1,
                predicate: (x => x is MvisxMainPart && x.Package.PackageType == MvisxPackageType.Linked)));

            // The predicate has no package-type check, so exactly one current-version relationship
            // is required on the main part of every package type.
            AddRule(new InvalidPartRelationshipCountRule(
                "http://schemas.caldatro.com/mvisx/2014/relationships/image/version/current",
                "Package_InvalidPartRelationshipCount",
                minimumCount: 1, maximumCount: 1,
                predicate: (x => x is MvisxMainPart)));

            // External bitmap layers invert the bitmap rules. Standalone main parts may have none,
            // and Linked ones need exactly one.
            AddRule(new InvalidPartRelationshipCountRule(
                "http://schemas.caldatro.com/mvisx/2014/relationships/image/layers/external-bitmap",
                "Package_InvalidPartRelationshipCount",
                minimumCount: 0, maximumCount: 0,
                predicate: (x => x is MvisxMainPart && x.Package.PackageType == MvisxPackageType.Standalone)));

            AddRule(new InvalidPartRelationshipCountRule(
                "http://schemas.caldatro.com/mvisx/2014/relationships/image/layers/external-bitmap",
                "Package_InvalidPartRelationshipCount",
                minimumCount: 1, maximumCount: 1,
                predicate: (x => x is MvisxMainPart && x.Package.PackageType == MvisxPackageType.Linked)));

            // The null second argument is passed through unchanged. Its meaning lies inside the
            // rule class.
            AddRule(new MissingPartRelationshipTargetRule("Package_MissingPartRelationshipTarget", null));

            // This check applies only to parts of Standalone packages.
            AddRule(new BrokenImageVersionLinksRule(
                "Semantic_BrokenImageVersionLink",
                predicate: (x => x.Package.PackageType == MvisxPackageType.Standalone)));

            AddRule(new MissingPartToImageVersionRelationshipRule("Semantic_MissingPartToImageVersionRelationship"));

            AddRule(new InvalidImageVersionIdRule("Semantic_InvalidImageVersionId"));

            AddRule(new MissingImageVersionToPartLinkRule("Semantic_MissingImageVersionToPartLink"));
        }


        // Adds all element specific validation rules.
        //
        private static void AddElementRules() {
            // Each root element type gets one schema rule. The rule receives that element's
            // declaration, looked up by ElementName in the compiled set, plus the whole set for
            // resolving references. The predicate chooses the rule by the element's runtime type,
            // and all five rules share one message key.
            AddRule(new SchemaValidationRule(
                "Schema_SchemaViolation",
                Schemas[FormatVersion.Version_1_0].Element(ImageVersionElement.ElementName),
                Schemas[FormatVersion.Version_1_0],
                x => x is ImageVersionElement));

            AddRule(new SchemaValidationRule(
                "Schema_SchemaViolation",
                Schemas[FormatVersion.Version_1_0].Element(ExtendedPropertiesElement.ElementName), 
                Schemas[FormatVersion.Version_1_0],
                x => x is ExtendedPropertiesElement));

            AddRule(new SchemaValidationRule(
                "Schema_SchemaViolation",
                Schemas[FormatVersion.Version_1_0].Element(CalibrationElement.ElementName), 
                Schemas[FormatVersion.Version_1_0],
                x => x is CalibrationElement));

            AddRule(new SchemaValidationRule(
                "Schema_SchemaViolation",
                Schemas[FormatVersion.Version_1_0].Element(SnapshotElement.ElementName),
                Schemas[FormatVersion.Version_1_0],
                x => x is SnapshotElement));

            AddRule(new SchemaValidationRule(
                "Schema_SchemaViolation",
                Schemas[FormatVersion.Version_1_0].Element(VectorLayerElement.ElementName), 
                Schemas[FormatVersion.Version_1_0],
                x => x is VectorLayerElement));
        }


        // Adds a validation rule to the set of package validation rules with the specified format version information.
        //
        private static void AddRule(IValidationRule<MvisxPackage> rule, FormatVersion minFormatVersion = FormatVersion.Version_1_0, FormatVersion? maxFormatVersion = null) {
            // Which overload is called depends on the rule's static type, and that decides which
            // list receives it. Every call in this class uses the defaults, so every rule
            // currently starts at Version_1_0 and has no upper version bound.
            PackageRules.Add(new RuleWrapper<MvisxPackage>(rule, minFormatVersion, maxFormatVersion));
        }


        /// <summary>
        /// Stores part rules with the same version defaults as the package overload.
        /// </summary>
        private static void AddRule(IValidationRule<MvisxPart> rule, FormatVersion minFormatVersion = FormatVersion.Version_1_0, FormatVersion? maxFormatVersion = null) {
            PartRules.Add(new RuleWrapper<MvisxPart>(rule, minFormatVersion, maxFormatVersion));
        }


        /// <summary>
        /// Stores element rules with the same version defaults. These calls must run after
        /// AddSchemas.
        /// </summary>
        private static void AddRule(IValidationRule<MvisxRootElement> rule, FormatVersion minFormatVersion = FormatVersion.Version_1_0, FormatVersion? maxFormatVersion = null) {
            ElementRules.Add(new RuleWrapper<MvisxRootElement>(rule, minFormatVersion, maxFormatVersion));
        }


        /// <summary>
        /// Pairs a rule with its version range. The fields are readonly, so a wrapper cannot change
        /// after it is added to a list.
        /// </summary>
        private struct RuleWrapper<T> {
            public readonly IValidationRule<T> Rule;
            public readonly FormatVersion MinFormatVersion;
            public readonly FormatVersion? MaxFormatVersion;

            public RuleWrapper(IValidationRule<T> rule, FormatVersion minFormatVersion, FormatVersion? maxFormatVersion) {
                Rule = rule; MinFormatVersion = minFormatVersion; MaxFormatVersion = maxFormatVersion;
            }
        }
    }
}
