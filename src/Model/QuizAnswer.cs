using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace QuabeNia.QuizEngine.Model
{
    /// <summary>
    /// One respondent's reply to one question. It is linked to both the result and the question
    /// through the required foreign keys.
    /// </summary>
    [Table("QuizAnswer", Schema = "public")]
    public class QuizAnswer
    {
        /// <summary>
        /// The list is created here because the setter is private. Sociologist.Answer appends to it
        /// with AddRange.
        /// </summary>
        public QuizAnswer() 
        {
            QuizAnswerSet = new List<QuizAnswerSet>();
        }

        /// <summary>
        /// Id in database
        /// </summary>
        [Key]
        public long IdQuizAnswer { get; set; }

        /// <summary>
        /// QuizResult id
        /// </summary>
        [ForeignKey("QuizResult")]
        [Required]
        public long IdQuizResult { get; set; }

        /// <summary>
        /// Corresponded QuizResult
        /// </summary>
        public QuizResult QuizResult { get; set; }

        /// <summary>
        /// QuizQuestion id
        /// </summary>
        [ForeignKey("QuizQuestion")]
        [Required]
        public long IdQuizQuestion { get; set; }

        /// <summary>
        /// Corresponded QuixQuestion
        /// </summary>
        public QuizQuestion QuizQuestion { get; set; }

        
        /// <summary>
        /// Begin time
        /// </summary>
        public DateTime AnswerBegin { get; set; }


        /// <summary>
        /// End time
        /// </summary>
        public DateTime AnswerEnd { get; set; }


        /// <summary>
        /// Set questions
        /// </summary>
        public List<QuizAnswerSet> QuizAnswerSet { get; private set; }
    }
}
