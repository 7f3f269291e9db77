namespace PELDEBEX.Client.Search.Main
{
    /// <summary>
    /// Names the condition editor (CtrlQuery) uses: control names, language keys, the relation
    /// field names, and the parts of a field caption's language key (fld_Type_field).
    /// </summary>
    public static class StringEnum
    {
        public const string cmbTipoConsulta = "cmbTipoConsulta";
        public const string cmbCriterioCampo = "cmbCriterioCampo";
        public const string cmbOperador = "cmbOperador";
        public const string cmbCriterioValor = "cmbCriterioValor";
        public const string txtBoxCriterioValor = "txtBoxCriterioValor";

        public const string lblQueryKindText = "$Main.CtrlQuery.QueryKind";
        public const string lblGroupOperatorText = "$Main.CtrlQuery.GroupOperator";
        public const string lblRelationalOperatorText = "$Main.CtrlQuery.RelationalOperator";
        public const string lnkBorrarCriterio = "$Main.CtrlQuery.DeleteCondition";
        public const string lnkCriterioAcompOperador = "$Main.CtrlQuery.AddCondition";
        public const string lnkCriterioCampoValorId = "$Main.CtrlQuery.AddRelation";
        public const string lnkCriterioGrupo = "$Main.CtrlQuery.AddGroup";

        /// <summary>Relation fields: the record's parent roster or parent.</summary>
        public const string ParentRosterId = "parent_roster_id";
        public const string ParentId = "parent_id";
        /// <summary>The client id field, shown when Global.SearchShowClientIdField is set.</summary>
        public const string ClientId = "client_id";

        public const string fld = "fld";
        public const string Underscore = "_";
        public const string HavePrefix = "";
    }
}
