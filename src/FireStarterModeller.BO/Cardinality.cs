namespace FireStarterModeller.BO
{
    /// <summary>
    /// The number of related objects at the far end of a <see cref="DMRelationship"/>.
    /// Each value has the several names that the code uses for it.
    /// </summary>
    public enum Cardinality
    {
        /// <summary>One related object</summary>
        Single = 0,
        /// <summary>
        /// Aliases share the value, so Single, ExactlyOne and OneToOne compare equal and can't be
        /// told apart once stored.
        /// </summary>
        ExactlyOne = Single,
        OneToOne = Single,
        /// <summary>Many related objects</summary>
        Multiple = 1,
        Many = Multiple,
        OneToMany = Multiple
    }

    /// <summary>
    /// The cardinality of a relationship seen from both its ends, as chosen when a relationship is created.
    /// </summary>
    public enum RelationshipCardinality
    {
        /// <summary>
        /// There is no ManyToMany, and the values follow declaration order (0, 1, 2).
        /// </summary>
        OneToOne,
        OneToMany,
        ManyToOne
    }
}
