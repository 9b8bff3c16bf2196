/*
 * Declares constants for customer cases: a Source enum and a set of shared DeclaredDtsField
 * descriptors. Each descriptor is built from a number and one to four text names. The descriptors
 * are public static fields, not readonly, so reassigning one changes it for every caller in the
 * process.
 */
using VNDBUtils;

namespace RoutingServiceElbetix
{
    public class CustomerCase
    {
        /// <summary>
        /// Only one member is declared, and it has an explicit value; casting any other number to
        /// Source yields an unnamed value.
        /// </summary>
        public enum Source
        {
            CallCenter = 7
        }

        public class DtsFields
        {
            /// <summary>
            /// Description, Description_NonMonetaryClarification and Description_NonMonetaryClaim
            /// share the name mDetailedDescription and differ only in number and label, so a lookup
            /// by that name alone cannot tell them apart.
            /// </summary>
            public static DeclaredDtsField Description = new DeclaredDtsField(29, "mDetailedDescription", "Description");
            public static DeclaredDtsField Comments_NOTUSED = new DeclaredDtsField(627, "Comments", "Comments");
            public static DeclaredDtsField Comments_Log_NOTUSED = new DeclaredDtsField(632, "Comments_Log", "Comments Log");
            public static DeclaredDtsField Attachments = new DeclaredDtsField(32, "tAttachments", "Attachments");
            public static DeclaredDtsField Activity = new DeclaredDtsField(55, "Activity", "Activity");
            public static DeclaredDtsField ActivityLog_NOTUSED = new DeclaredDtsField(56, "Activity$Log", "Activity Log");
            public static DeclaredDtsField Source = new DeclaredDtsField(352, "nSource", "Source");
            public static DeclaredDtsField Product = new DeclaredDtsField(816, "Producto_de_Inversion", "Product");
            public static DeclaredDtsField Date_Of_Restitution = new DeclaredDtsField(829, "Fecha_de_Restitucion", "Fecha de Restitución");
            /// <summary>
            /// Built with only a number and a single name, as Solicitud is below, so it gets fewer
            /// text arguments than most entries.
            /// </summary>
            public static DeclaredDtsField Medio_de_Recepcion = new DeclaredDtsField(837, "Medio_de_Recepcion");
            public static DeclaredDtsField External_Comments = new DeclaredDtsField(867, "Comentarios_Externos", "External Comments");
            public static DeclaredDtsField Resolution = new DeclaredDtsField(882, "Descripcion_de_la_Resolucion", "Descripción de la Resolución");
            public static DeclaredDtsField External_Comments_Log = new DeclaredDtsField(888, "Registro_de_Commentarios_Externos", "External Comments Log");
            public static DeclaredDtsField Solicitud = new DeclaredDtsField(881, "Solicitud");
            public static DeclaredDtsField ActivityLog = new DeclaredDtsField(890, "Registro_de_Actividades", "Registro de Actividades");
            public static DeclaredDtsField Description_NonMonetaryClarification = new DeclaredDtsField(10949, "mDetailedDescription", "Description (Non-Monetary Clarification)");
            public static DeclaredDtsField Description_NonMonetaryClaim = new DeclaredDtsField(10954, "mDetailedDescription", "Description (Non-Monetary Claim)");
            /// <summary>
            /// This entry and the next pass five arguments, the most of any field here.
            /// </summary>
            public static DeclaredDtsField Cause_CallCenterBottom = new DeclaredDtsField(11000, "Causa", "Causa (CallCenter Bottom)", "Causa (CallCenter Bottom)", "Causa");
            public static DeclaredDtsField Is_Identity_Theft = new DeclaredDtsField(11014, "EsRoboDeIdentidad", "EsRoboDeIdentidad", "Robo de Identidad", "Robo de Identidad");
        }
    }
}
